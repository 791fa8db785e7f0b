/*
 * Launches homing missiles for one plane and resolves their hits. ShotOnce applies the rate limit,
 * spends count and picks a target once through FindTargetPlane. It then sets up a pooled
 * MissileBehaviour, which does the flying. When that behaviour's trigger touches a plane,
 * ProcessBullet applies scaled damage and kill callbacks, then recycles the missile through
 * DeleteBullet into a static pool shared by every instance.
 */
using Client.GameMain;
using Client.Plane;
using UnityEngine;
using System.Collections.Generic;

namespace Client.Bullet
{
    public class MissileController : BaseWeaponController
    {
        /// <summary>
        /// Unlike the other controllers, TypeId has a setter, so whoever creates this controller
        /// assigns it.
        /// </summary>
        public override uint TypeId { get; set; }
        public override bool IsNeedDiscard
        {
            get { return m_nCount <= 0; }
        }
        float m_fLastShotTime = 0f;
        Utility.Export.IXLog m_log = XLog.GetLog<MissileController>();
        public MissileController(PlaneBase plane)
            :base(plane)
        {
        }
        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }
            // Frequency 2 means 0.5 s between shots, and rejected calls spend nothing.
            if (Time.time - m_fLastShotTime < 1f / Frequency)
            {
                return false;
            }
            m_nCount--;
            m_fLastShotTime = Time.time;
            // The target is chosen only at launch, and 0 means none was found.
            uint targetPlaneId = FindTargetPlane(vec2SrcPos, vec2Direction);
            MissileBehaviour bulletBehaviour = CreateNewMissileBehaviour();
            bulletBehaviour.PlaneId = m_plane.Id;
            bulletBehaviour.Damage = DamageValue;
            bulletBehaviour.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            // PosStart is the muzzle point and serves as the origin of MissileBehaviour's 15
            // degree homing cone.
            bulletBehaviour.PosStart = vec2SrcPos;
            bulletBehaviour.Direction = vec2Direction;
            bulletBehaviour.TargetPlaneId = targetPlaneId;
            bulletBehaviour.GameObjectCached.SetActive(true);
            bulletBehaviour.Speed = Speed;
            bulletBehaviour.Distance = ShotDistance;

            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        /// <summary>
        /// Scans ListAllPlane and skips the shooter. A plane qualifies when it lies within 15
        /// degrees of dir and closer than ShotDistance from srcPos. A later match overwrites an
        /// earlier one, so the result is the last match in list order, not the nearest. The scan
        /// does not look at IsDead, IsError or Role.
        /// </summary>
        public uint FindTargetPlane(Vector2 srcPos, Vector2 dir)
        {
            uint targetId = 0;
            List<PlaneBase> listTarget = global::Common.Singleton<PlaneManager>.singleton.ListAllPlane;
            for(int i = 0; i < listTarget.Count; i++)
            {
                PlaneBase plane = listTarget[i];
                if (plane == m_plane)
                {
                    continue;
                }
                Vector2 vec2Direction = plane.Pos - srcPos;
                float rotation = Vector2.Angle(dir, vec2Direction);
                if (rotation < 15f)
                {
                    float distance = vec2Direction.magnitude;
                    if (distance < ShotDistance)
                    {
                        targetId = plane.Id;
                    }
                }
            }
            return targetId;
        }

        public static void DeleteBullet(MissileBehaviour missile)
        {
            if (null == missile)
            {
                return;
            }
            // Missiles are not registered with a plane, so pooling needs no Del.
            missile.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(missile);
        }

        /// <summary>
        /// 子弹击中
        /// </summary>
        /// <param name="bulletBehaviour"></param>
        /// <param name="targetPlane"></param>
        public static void ProcessBullet(MissileBehaviour bulletBehaviour, PlaneBase targetPlane)
        {
            // A missile never hits its own shooter, and ignores targets flagged IsError or already
            // dead.
            if (null == bulletBehaviour || targetPlane == null || targetPlane.IsError || targetPlane.IsDead || targetPlane.Id == bulletBehaviour.PlaneId)
            {
                return;
            }

            PlaneBase emitPlane = global::Common.Singleton<PlaneManager>.singleton.GetPlane(bulletBehaviour.PlaneId);
            if(emitPlane == null || emitPlane.IsError)
            {
                return;
            }
            
            // Percent rule: a Role target uses the shooter's DamageRatio, two non-Role planes use
            // 50, and any other hit uses 100. Damage 30 at 50 gives 15.
            int ratio = 100;
            if (targetPlane.Role)
                ratio = ((emitPlane as PlaneAI).DamageRatio);
            else if (!emitPlane.Role && !targetPlane.Role)
                ratio = 50;
            targetPlane.Hp = targetPlane.Hp - bulletBehaviour.Damage * ratio / 100; 

            // Reaching here means the target was alive before this hit, so the kill callbacks fire
            // once, for the killing missile.
            if (targetPlane.IsDead)
            {
                emitPlane.OnKillEnemy(targetPlane);
                if (targetPlane.Role)
                {
                    global::Common.Singleton<PlaneRole>.singleton.OnBeKill(emitPlane);
                }
            }

            // The effect reads the missile's world position before DeleteBullet deactivates and
            // queues it.
            global::Common.Singleton<BulletEffectController>.singleton.ShotOnce(bulletBehaviour.TransformCached.position, bulletBehaviour.Direction);
            // Only a hit that passes both guards recycles the missile. A missile that touches its
            // own shooter or a dead plane keeps flying.
            DeleteBullet(bulletBehaviour);
        }

        static string m_strBulletModelPath = "Model/Weapon/Bullet/MissileBullet";
        static LinkedList<MissileBehaviour> m_linkedListBullet = new LinkedList<MissileBehaviour>();
        static MissileBehaviour CreateNewMissileBehaviour()
        {
            MissileBehaviour itemBehaviour = null;
            if (m_linkedListBullet.Count > 0)
            {
                // Reuse is FIFO: DeleteBullet appends with AddLast, and creation takes First.
                itemBehaviour = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();
                itemBehaviour.GameObjectCached.SetActive(true);
                return itemBehaviour;
            }
            // The prefab is loaded only when the pool is empty. A missing prefab is logged and
            // execution continues.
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
            itemBehaviour = itemObj.AddComponent<MissileBehaviour>();
            return itemBehaviour;
        }
    }
}
