/*
 * Spawns rush effects for one plane, with a rate limit but no count. The class sits outside the
 * BaseWeaponController hierarchy, so it carries its own Speed, Frequency, ShotDistance and
 * LifeTime. ShotOnce sets up a pooled RushBehaviour and registers it with the plane through Add.
 * DeleteBullet reverses that with Del, deactivates the object and queues it in a static pool
 * shared by all instances.
 */
using Client.Plane;
using UnityEngine;
using System.Collections.Generic;
using Client.GameMain;

namespace Client.Bullet
{
    public class RushController
    {
        public float Speed { get; set; }
        public float Frequency { get; set; }
        public float ShotDistance { get; set; }
        float m_fLifeTime;
        public float LifeTime
        {
            get { return m_fLifeTime; }
            set { m_fLifeTime = value; }
        }
        protected PlaneBase m_plane = null;
        float m_fLastShotTime = 0f;
        Utility.Export.IXLog m_log = XLog.GetLog<RushBehaviour>();
        public RushController(PlaneBase plane)
        {
            m_plane = plane;
            // Frequency 10 allows one shot every 0.1 s.
            Frequency = 10f;
            ShotDistance = 300f;
        }
        public bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }
            // The minimum gap between shots is 1/Frequency seconds, and a call inside the gap
            // returns false.
            if (Time.time - m_fLastShotTime < 1f / Frequency)
            {
                return false;
            }
            // Only the timestamp is updated, because there is no count to spend.
            m_fLastShotTime = Time.time;
            RushBehaviour bulletBehaviour = CreateRushBehaviour();
            bulletBehaviour.PlaneId = m_plane.Id;
            bulletBehaviour.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            bulletBehaviour.Direction = vec2Direction;
            bulletBehaviour.GameObjectCached.SetActive(true);
            bulletBehaviour.Distance = ShotDistance;
            // Speed is fixed at 1000 here, so the Speed property is not used.
            bulletBehaviour.Speed = 1000f;
            // LifeTime is copied on each shot, so a later change affects only later shots.
            bulletBehaviour.LifeTime = LifeTime;
            bulletBehaviour.PosStart = m_plane.Pos;
            // DeleteBullet reverses this registration with Del.
            m_plane.Add(bulletBehaviour);

            return true;
        }

        public static void DeleteBullet(RushBehaviour behaviour)
        {
            if (null == behaviour)
            {
                return;
            }
            // A missing owner skips Del, but the object is still deactivated and pooled.
            PlaneBase planeBase = global::Common.Singleton<PlaneManager>.singleton.GetPlane(behaviour.PlaneId);
            if (null != planeBase)
            {
                planeBase.Del(behaviour);
            }
            behaviour.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(behaviour);
        }

        static string m_strBulletModelPath = "Model/Weapon/Bullet/RushBullet";
        static LinkedList<RushBehaviour> m_linkedListBullet = new LinkedList<RushBehaviour>();
        static RushBehaviour CreateRushBehaviour()
        {
            RushBehaviour itemBehaviour = null;
            // The oldest pooled object is reused first. A new one is created only when the pool is
            // empty, and a missing prefab is logged.
            if (m_linkedListBullet.Count > 0)
            {
                itemBehaviour = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();
                itemBehaviour.GameObjectCached.SetActive(true);
                return itemBehaviour;
            }
            GameObject itemPrefab = Resources.Load(m_strBulletModelPath) as GameObject;
            if (null == itemPrefab)
            {
                XLog.Log.Error(string.Format("null == itemPrefab:{0}", m_strBulletModelPath));
            }
            GameObject itemObj = Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemTransform = itemObj.transform;
            itemTransform.parent = UnityGameEntry.Instance.ItemsRoot;
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            itemTransform.localEulerAngles = Vector3.zero;
            itemBehaviour = itemObj.AddComponent<RushBehaviour>();
            return itemBehaviour;
        }
    }
}
