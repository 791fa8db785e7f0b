/*
 * Fires bullets for one plane and resolves their hits. ShotOnce enforces a fire interval of
 * 1/Frequency, takes a bullet from a static pool or instantiates the prefab, and configures it;
 * BulletBehaviour later calls ProcessBullet on contact or DeleteBullet when the bullet expires.
 * The pool and the prefab path are static, so every controller shares them, and recycled bullets
 * wait inactive in the pool until a later shot reuses them.
 */
using Client.Bullet;
using Client.GameMain;
using Client.Plane;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 子弹控制器--一种子弹控制器只负责这种子弹（比如1弹头，2弹头，3弹头）
/// </summary>
namespace Client.Bullet
{
    public class BulletController : BaseWeaponController
    { 
        static string m_strBulletModelPath;
        /// <summary>
        /// Inactive bullets waiting for reuse; they are taken from the front and returned at the
        /// back.
        /// </summary>
        static LinkedList<BulletBehaviour> m_linkedListBullet = new LinkedList<BulletBehaviour>();
        private float m_fLastShotTime = 0.0f;   //上一次发射子弹的时机
        static int m_nLayerMask = 1 << LayerMask.NameToLayer("Enemy");
        private Utility.Export.IXLog m_log = XLog.GetLog<BulletController>();
        /// <summary>
        /// 子弹类型
        /// </summary>
        public override uint TypeId
        {
            get
            {
                return (uint)Game.DataItem.DataItem_ID.BULLET;
            }
        }

        /// <summary>
        /// 子弹剩余数
        /// </summary>
        public override int Count
        {
            get
            {
                return 0;
            }
        }

        public BulletController(Client.Plane.PlaneBase plane)
            : base(plane)
        {

        }

        static BulletController()
        {
            m_strBulletModelPath = string.Empty;
            BulletController.SetBullet("Model/Weapon/Bullet/InstantBullet");
        }

        /// <summary>
        /// The new path affects only bullets instantiated afterwards; pooled bullets keep the model
        /// they were built from.
        /// </summary>
        public static void SetBullet(string strBulletModel)
        {
            BulletController.m_strBulletModelPath = strBulletModel; 
        }

        /// <summary>
        /// 发射一次子弹
        /// </summary>
        /// <param name="vec2SrcPos">屏幕坐标</param>
        /// <param name="vec2Direction">归一化的方向</param>
        /// <returns></returns>
        public override bool ShotOnce(UnityEngine.Vector2 vec2SrcPos, UnityEngine.Vector2 vec2Direction)
        {
            if(null == m_plane)
            {
                return false;
            }          
            // Rejects a shot that comes sooner than 1/Frequency after the previous accepted one;
            // the last shot time is updated only on success.
            if(UnityEngine.Time.time - m_fLastShotTime < (1/Frequency))
            {
                return false;
            }
            //开始发射子弹
            m_fLastShotTime = UnityEngine.Time.time;

            BulletBehaviour bulletBehaviour = BulletController.CreateNewBulletBehaviour();
            bulletBehaviour.PlaneId =m_plane.Id;
            bulletBehaviour.Damage = this.DamageValue;
            bulletBehaviour.TransformCached.localPosition = new UnityEngine.Vector3(vec2SrcPos.x,vec2SrcPos.y, 0);
            bulletBehaviour.Direction = vec2Direction;
            // Distance must be set on every shot, since a reused bullet has used up what remained
            // of its previous flight.
            bulletBehaviour.Distance = this.ShotDistance;
            bulletBehaviour.GameObjectCached.SetActive(true);
            bulletBehaviour.Speed = Speed;
        
            //其他执行代码
            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        public static void ProcessBullet(BulletBehaviour bulletBehaviour, Plane.PlaneBase targetPlane)
        {
            if(null == bulletBehaviour || targetPlane == null || targetPlane.IsError || targetPlane.IsDead)
            {
                return;
            }
            // A bullet never damages the plane that fired it.
            if (targetPlane.Id == bulletBehaviour.PlaneId) return;
            Plane.PlaneBase shotPlane = PlaneManager.singleton.GetPlane(bulletBehaviour.PlaneId);
            // If the shooter can no longer be found, the bullet is left active and keeps flying.
            if(shotPlane == null || shotPlane.IsError)
            {
                return;
            }
            // Damage percent: 100 when the player hits an AI plane, the shooter's DamageRatio when
            // the player is hit, and 50 between two AI planes. Integer math truncates, so Damage
            // 25 at 50 percent gives 25*50/100 = 12.
            int nDamageRatio = 100;
            if (targetPlane.Role)
                nDamageRatio = (shotPlane as PlaneAI).DamageRatio;
            else if (!shotPlane.Role && !targetPlane.Role)
                nDamageRatio = 50;
            targetPlane.Hp -= bulletBehaviour.Damage* nDamageRatio/ 100;
            // On a kill the shooter is notified first, then the player role if the player is the
            // one who died.
            if (targetPlane.IsDead)
            {
                shotPlane.OnKillEnemy(targetPlane);
                //玩家自己死亡
                if (targetPlane.Role)
                {
                    PlaneRole.singleton.OnBeKill(shotPlane);
                }
            }
            // The hit effect appears at the target's position, and the bullet then returns to the
            // pool.
            BulletEffectController.singleton.ShotOnce(targetPlane.RealPos3D, bulletBehaviour.Direction);
            DeleteBullet(bulletBehaviour);
        }

        public static void DeleteBullet(BulletBehaviour bullet)
        {
            // The activeSelf check keeps a bullet from being queued twice when several paths
            // recycle it in the same frame.
            if(null == bullet || !bullet.GameObjectCached.activeSelf)
            {
                return;
            }
            bullet.GameObjectCached.SetActive(false);
            m_linkedListBullet.AddLast(bullet);
        }

        /// <summary>
        /// 通过预制体创建一个新的子弹
        /// </summary>
        /// <returns></returns>
        public static BulletBehaviour CreateNewBulletBehaviour()
        {
            BulletBehaviour bulletBehaviour = null;
            // Pooled bullets are reused first; a new one is instantiated only when the pool is
            // empty.
            if (m_linkedListBullet.Count > 0)
            {
                bulletBehaviour = m_linkedListBullet.First.Value;
                m_linkedListBullet.RemoveFirst();
                bulletBehaviour.GameObjectCached.SetActive(true);
                return bulletBehaviour;
            }

            GameObject itemPrefab = Resources.Load(m_strBulletModelPath) as GameObject;
            if (null == itemPrefab)
            {
                XLog.Log.Error("null == itemPrefab:" + m_strBulletModelPath);
            }
            GameObject objNewItem = UnityEngine.Object.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform transformItem = objNewItem.transform;
            // New bullets are parented under BulletsRoot, with local position, scale and rotation
            // reset.
            transformItem.parent = UnityGameEntry.Instance.BulletsRoot;
            transformItem.localPosition = Vector3.zero;
            transformItem.localScale = Vector3.one;
            transformItem.localEulerAngles = Vector3.zero;
    
            bulletBehaviour = objNewItem.AddComponent<BulletBehaviour>();
            return bulletBehaviour;
        }
    }
}
