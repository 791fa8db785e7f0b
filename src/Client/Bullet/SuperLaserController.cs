/*
 * Fires the super-laser weapon and keeps one static pool of beams that every controller shares.
 * ShotOnce refuses shots that come sooner than the interval allows. When a shot goes through, it
 * spends one count and takes a beam from the pool or builds one from the prefab. It then sets the
 * beam up and keeps it alive for one interval. DeleteBullet deactivates a beam and returns it to
 * the pool. ProcessBullet applies scaled damage, reports kills and plays the hit effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Client.Plane;
using Client.GameMain;

namespace Client.Bullet
{
    public class SuperLaserController : BaseWeaponController
    {
        public override uint TypeId
        {
            get { return (uint)Game.DataItem.DataItem_ID.SUPERLASER; }
        }

        public override bool IsNeedDiscard
        {
            // The check uses <= 0, so a count that has gone below zero still marks the weapon for
            // discarding.
            get { return m_nCount <= 0; }
        }

        private float m_fLastShotTime = 0.0f;
        private Utility.Export.IXLog m_log = XLog.GetLog<SuperLaserController>();

        public SuperLaserController(PlaneBase plane)
            : base(plane)
        {}

        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }

            float fShotInterval = 1 / Frequency;
            // A refused shot returns false without spending count or moving the time of the last
            // shot.
            if (Time.time - m_fLastShotTime < fShotInterval)
            {
                return false;
            }

            // The count is spent and the time stamped before the beam is built, so the next call
            // measures its interval from this shot.
            --m_nCount;
            m_fLastShotTime = Time.time;

            // 创建新的激光
            var superlaserBehaviour = CreateNewSuperLaserBehaviour();
            superlaserBehaviour.PlaneId = m_plane.Id;
            superlaserBehaviour.Damage = DamageValue;
            superlaserBehaviour.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0.0f);
            superlaserBehaviour.Direction = vec2Direction;
            superlaserBehaviour.GameObjectCached.SetActive(true);
            // Distance is set after activation. Its setter resizes the sprite and the collider
            // that Awake cached.
            superlaserBehaviour.Distance = ShotDistance;
            // Each beam checks its age against this value in Update, so with steady fire a new
            // beam appears about when the previous one expires.
            superlaserBehaviour.LifeTime = fShotInterval;   // 生存的时间与发射的间隔时间是一样的

            base.ShotOnce(vec2SrcPos, vec2Direction);

            return true;
        }

        /// <summary>
        /// Deactivating the beam stops its Update and triggers. The beam joins the tail of the
        /// pool, and CreateNewSuperLaserBehaviour takes from the head, so beams are reused oldest
        /// first.
        /// </summary>
        public static void DeleteBullet(SuperLaserBehaviour superLaser)
        {
            if (null == superLaser)
            {
                return;
            }

            superLaser.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(superLaser);
        }

        public static void ProcessBullet(SuperLaserBehaviour bulletBehaviour, PlaneBase targetPlane)
        {
           // The guard skips dead or errored targets and hits on the beam's own plane, so a plane
           // never damages itself.
           if(null == bulletBehaviour || targetPlane == null || targetPlane.IsError || targetPlane.IsDead || targetPlane.Id == bulletBehaviour.PlaneId) return;

           var srcPlane = PlaneManager.singleton.GetPlane(bulletBehaviour.PlaneId);
           if (srcPlane == null || srcPlane.IsError) return;

            // Damage is scaled by a percentage. A hit on the player plane uses the source's
            // DamageRatio. A hit between two non-player planes uses 50, and every other case uses
            // 100. For Damage 25 at ratio 50 the loss is 25*50/100 = 12, because integer division
            // drops the half.
            int ratio = 100;
            if (targetPlane.Role)
                ratio = (srcPlane as PlaneAI).DamageRatio;
            else if (!srcPlane.Role && !targetPlane.Role)
                ratio = 50;
            targetPlane.Hp -= bulletBehaviour.Damage * ratio / 100;
            // Planes already dead are skipped above, so only the killing hit reports the kill.
            if (targetPlane.IsDead)
            {
                srcPlane.OnKillEnemy(targetPlane);
                if (targetPlane.Role)
                {
                    // When the victim is the player plane, PlaneRole is also told which plane made
                    // the kill.
                    PlaneRole.singleton.OnBeKill(srcPlane);
                }
            }

            // 子弹特效，显示爆炸
            // The effect is placed at the beam's transform, which sits at the muzzle, not at the
            // point of contact.
            BulletEffectController.singleton.ShotOnce(bulletBehaviour.TransformCached.position, bulletBehaviour.Direction);
        }

        /// <summary>
        /// Reuses the oldest pooled beam when there is one and reactivates it. Otherwise it
        /// instantiates the prefab under the items root.
        /// </summary>
        private static SuperLaserBehaviour CreateNewSuperLaserBehaviour()
        {
            SuperLaserBehaviour newOne = null;
            if (m_linkedListBullet.Count > 0)
            {
                newOne = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();

                newOne.GameObjectCached.SetActive(true);

                return newOne;
            }

            // The prefab is loaded only when the pool is empty. A missing prefab is logged here.
            GameObject itemPrefab = Resources.Load(m_strBulletModelPath) as GameObject;
            if(null == itemPrefab)
            {
                XLog.Log.Error(string.Format("null == itemPrefab:{0}", m_strBulletModelPath));
            }

            GameObject newObj = Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform newObjTrans = newObj.transform;
            // The local position, scale and rotation are reset after parenting, so the beam starts
            // at the root's origin and unscaled.
            newObjTrans.parent = UnityGameEntry.Instance.ItemsRoot;
            newObjTrans.localPosition = Vector3.zero;
            newObjTrans.localScale = Vector3.one;
            newObjTrans.localEulerAngles = Vector3.zero;

            // A new behaviour is added to every instantiated copy. Its Awake caches the collider
            // and sprite that ShotOnce uses right after.
            newOne = newObj.AddComponent<SuperLaserBehaviour>();

            return newOne;
        }

        private static string m_strBulletModelPath = "Model/Weapon/Bullet/SuperLaserBullet";
        /// <summary>
        /// This static pool holds only inactive beams and is shared by every SuperLaserController
        /// instance.
        /// </summary>
        private static LinkedList<SuperLaserBehaviour> m_linkedListBullet = new LinkedList<SuperLaserBehaviour>();
    }
}
