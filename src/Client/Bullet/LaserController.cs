/*
 * Fires an instant laser for one plane. Damage is dealt at the moment of firing by a 2D raycast,
 * and the pooled LaserBehaviour spawned afterwards is only the visible beam. ShotOnce applies the
 * same rate limit and count spending as the projectile controllers, converts the muzzle point to
 * world space and damages each plane the ray crosses, skipping the shooter, before it sets up a
 * beam. DeleteBullet deactivates beams and queues them in a static pool shared by all instances.
 */
using UnityEngine;
using Client.Plane;
using Client.UI;
using Client.GameMain;
using System.Collections.Generic;

namespace Client.Bullet
{
    public class LaserController : BaseWeaponController
    {
        public override uint TypeId
        {
            get { return (uint)Game.DataItem.DataItem_ID.LASER; }
        }
        public override bool IsNeedDiscard
        {
            get { return m_nCount <= 0; }
        }
        float m_fLastShotTime = 0f;
        RaycastHit2D[] m_raycastHits = null;
        public LaserController(PlaneBase plane)
            :base(plane)
        {
            // Frequency 1.6 allows one shot every 0.625 s.
            Frequency = 1.6f;
            ShotDistance = 300f;
            DamageValue = 50;
        }

        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }
            if (Time.time - m_fLastShotTime < 1f / Frequency)
            {
                return false;
            }
            m_nCount--;
            m_fLastShotTime = Time.time;
            // Physics2D works in world coordinates, so the muzzle point is first transformed from
            // UIRoot local space.
            Vector2 vec2WorldPos = UIManager.singleton.UIRoot.TransformPoint(vec2SrcPos);
            float distance = ShotDistance;
            // Ray length is ShotDistance / 320; for example, 300 / 320 = 0.9375. RaycastAll
            // returns every hit along the ray, so one shot can damage several planes.
            m_raycastHits = Physics2D.RaycastAll(vec2WorldPos, vec2Direction, ShotDistance / 320f, m_nLayerMask);
            foreach (RaycastHit2D hit in m_raycastHits)
            {
                PlaneBehaviour planeBehaviour = hit.transform.GetComponent<PlaneBehaviour>();
                // Hits without a PlaneBehaviour are skipped, and so is the shooter itself.
                if (null != planeBehaviour && planeBehaviour.PlaneBase != m_plane)
                {
                    PlaneBase plane = planeBehaviour.PlaneBase;
                    // The percent rule matches the projectile weapons: a Role target uses the
                    // shooter's DamageRatio, two non-Role planes use 50, and any other hit uses
                    // 100. DamageValue 50 at 50 percent removes 25 Hp.
                    int ratio = 100;
                    if (plane.Role)
                        ratio = ((m_plane as PlaneAI).DamageRatio);                    
                    else if (!m_plane.Role && !plane.Role)
                        ratio = 50;
                    plane.Hp = plane.Hp - DamageValue * ratio / 100;
                    if (plane.IsDead)
                    {
                        m_plane.OnKillEnemy(plane);
                        if (plane.Role)
                        {
                            global::Common.Singleton<PlaneRole>.singleton.OnBeKill(m_plane);
                        }
                    }

                    global::Common.Singleton<BulletEffectController>.singleton.ShotOnce(plane.RealPos3D, vec2Direction);
                }
            }
            LaserBehaviour bulletBehaviour = CreateNewLaserBehaviour();
            bulletBehaviour.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            bulletBehaviour.Direction = vec2Direction.normalized;
            // The beam is drawn at full ShotDistance whether or not the ray hit anything.
            bulletBehaviour.Distance = distance;
            bulletBehaviour.Speed = Speed;
            bulletBehaviour.GameObjectCached.SetActive(true);

            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        public static void DeleteBullet(LaserBehaviour laser)
        {
            if (null == laser)
            {
                return;
            }
            // Beams are never registered with a plane, so no Del is needed before pooling.
            laser.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(laser);
        }

        static string m_strBulletModelPath = "Model/Weapon/Bullet/LaserBullet";
        static LinkedList<LaserBehaviour> m_linkedListBullet = new LinkedList<LaserBehaviour>();
        /// <summary>
        /// The mask is computed once for the class, so the ray sees only colliders on the Enemy
        /// layer.
        /// </summary>
        static int m_nLayerMask = 1 << LayerMask.NameToLayer("Enemy");
        static LaserBehaviour CreateNewLaserBehaviour()
        {
            LaserBehaviour bullet = null;
            if(m_linkedListBullet.Count > 0)
            {
                bullet = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();
                bullet.GameObjectCached.SetActive(true);
                return bullet;
            }
            GameObject itemPrefab = Resources.Load(m_strBulletModelPath) as GameObject;
            if(null == itemPrefab)
            {
                XLog.Log.Error(string.Format("null == itemPrefab:{0}", m_strBulletModelPath));
            }
            GameObject itemObj = Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemTransform = itemObj.transform;
            itemTransform.parent = UnityGameEntry.Instance.BulletsRoot;
            itemTransform.localPosition = Vector3.zero;
            // Beams hang under BulletsRoot at 0.3 scale, while the impulse, missile and rush
            // objects use ItemsRoot at scale 1.
            itemTransform.localScale = Vector3.one * 0.3f;
            itemTransform.localEulerAngles = Vector3.zero;
            bullet = itemObj.AddComponent<LaserBehaviour>();
            return bullet;
        }
    }
}
