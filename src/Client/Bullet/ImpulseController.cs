/*
 * Fires pooled impulse projectiles for one plane and resolves their hits. ShotOnce applies a rate
 * limit, spends one unit of m_nCount, takes a projectile from the static pool through
 * CreateNewImpulseBehaviour, sets it up and registers it with the plane through Add. ProcessBullet
 * applies scaled damage and kill callbacks. DeleteBullet reverses the Add with Del, deactivates
 * the object and queues it for reuse. The pool is static, so every ImpulseController shares the
 * same spare projectiles.
 */
using Client.Plane;
using Client.UI;
using UnityEngine;
using System.Collections.Generic;
using Client.GameMain;

namespace Client.Bullet
{
    public class ImpulseController : BaseWeaponController
    {
        public override uint TypeId
        {
            get { return (uint)Game.DataItem.DataItem_ID.IMPULSE; }
        }
        public override bool IsNeedDiscard
        {
            get { return m_nCount <= 0; }
        }
        float m_fLastShotTime = 0f;
        Utility.Export.IXLog m_log = XLog.GetLog<ImpulseController>();
        public ImpulseController(PlaneBase plane)
            :base(plane)
        {
        }

        public override void OnPlaneCrash()
        {
            // Zeroing the count makes IsNeedDiscard report true, so the weapon of a crashed plane
            // counts as used up.
            m_nCount = 0;
        }

        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if(null == m_plane)
            {
                return false;
            }
            // The minimum gap between shots is 1/Frequency seconds; for example, Frequency 4 gives
            // 0.25 s. A call inside that gap returns false and neither spends count nor moves the
            // timestamp.
            if (Time.time - m_fLastShotTime < 1f / Frequency)
            {
                return false;
            }
            m_nCount--;
            m_fLastShotTime = Time.time;
            ImpulseBehaviour bulletBehaviour = CreateNewImpulseBehaviour();
            bulletBehaviour.PlaneId = m_plane.Id;
            bulletBehaviour.Damage = DamageValue;
            bulletBehaviour.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            bulletBehaviour.Direction = vec2Direction;
            bulletBehaviour.GameObjectCached.SetActive(true);
            bulletBehaviour.Distance = ShotDistance;
            bulletBehaviour.Speed = Speed;
            // PosStart records the plane's position, not the muzzle point passed in as vec2SrcPos.
            bulletBehaviour.PosStart = m_plane.Pos;
            // DeleteBullet reverses this registration with Del.
            m_plane.Add(bulletBehaviour);

            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        public static void DeleteBullet(ImpulseBehaviour behaviour)
        {
            if (null == behaviour)
            {
                return;
            }
            // The owner is looked up by id. If the manager no longer returns it, the Del step is
            // skipped but the projectile is still deactivated and pooled.
            PlaneBase planeBase = global::Common.Singleton<PlaneManager>.singleton.GetPlane(behaviour.PlaneId);
            if (null != planeBase)
            {
                planeBase.Del(behaviour);
            }
            behaviour.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(behaviour);
        }

        /// <summary>
        /// 子弹击中
        /// </summary>
        /// <param name="bulletBehaviour"></param>
        /// <param name="targetPlane"></param>
        public static void ProcessBullet(ImpulseBehaviour bulletBehaviour, PlaneBase targetPlane)
        {
            // A shot never damages the plane that fired it, and does nothing to a plane flagged
            // IsError or already dead.
            if (null == bulletBehaviour || targetPlane == null || targetPlane.IsError || targetPlane.IsDead || targetPlane.Id == bulletBehaviour.PlaneId)
            {
                return;
            }

            PlaneBase emitPlane = global::Common.Singleton<PlaneManager>.singleton.GetPlane(bulletBehaviour.PlaneId);
            if (emitPlane == null || emitPlane.IsError)
            {
                return;
            }

            // This is the percent of Damage that is applied. A Role target takes the shooter's
            // DamageRatio, with the shooter cast to PlaneAI. A hit between two non-Role planes
            // takes 50, and any other hit takes 100. Integer math truncates: Damage 15 at 50 gives
            // 750 / 100 = 7.
            int ratio = 100;
            if (targetPlane.Role)
                ratio = ((emitPlane as PlaneAI).DamageRatio);
            else if (!emitPlane.Role && !targetPlane.Role)
                ratio = 50;
            targetPlane.Hp = targetPlane.Hp - bulletBehaviour.Damage * ratio / 100;

            // The guard above rejects targets that are already dead, so the kill callbacks run
            // only for the hit that crossed into death.
            if (targetPlane.IsDead)
            {
                emitPlane.OnKillEnemy(targetPlane);
                if (targetPlane.Role)
                {
                    global::Common.Singleton<PlaneRole>.singleton.OnBeKill(emitPlane);
                }
            }

            global::Common.Singleton<BulletEffectController>.singleton.ShotOnce(bulletBehaviour.TransformCached.position, bulletBehaviour.Direction);
        }

        static string m_strBulletModelPath = "Model/Weapon/Bullet/ImpulseBullet";
        static LinkedList<ImpulseBehaviour> m_linkedListBullet = new LinkedList<ImpulseBehaviour>();
        static ImpulseBehaviour CreateNewImpulseBehaviour()
        {
            ImpulseBehaviour itemBehaviour = null;
            // The oldest queued projectile is reused first. DeleteBullet appends with AddLast, so
            // the list works as a FIFO queue.
            if (m_linkedListBullet.Count > 0)
            {
                itemBehaviour = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();
                itemBehaviour.GameObjectCached.SetActive(true);
                return itemBehaviour;
            }
            // The prefab is loaded only when the pool is empty. A missing prefab is logged and
            // execution carries on.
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
            itemBehaviour = itemObj.AddComponent<ImpulseBehaviour>();
            return itemBehaviour;
        }
    }
}
