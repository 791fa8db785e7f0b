/*
 * Fires a three-bullet spread for a plane: one bullet along the aim direction and one turned 15
 * degrees to each side. All three come from BulletController's shared pool and get this weapon's
 * damage, range and speed. Volleys are at least 1/Frequency seconds apart, each costs one unit of
 * ammo however many bullets it spawns, and IsNeedDiscard reports true once ammo reaches zero. Hits
 * go through BulletController.ProcessBullet.
 */
using Utility.Export;
using Client.Plane;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Client.Bullet
{
    public class CanisterController : BaseWeaponController
    {
        public override uint TypeId
        {
            get
            {
                return (uint)Game.DataItem.DataItem_ID.CANISTER;
            }
        }

        public override bool IsNeedDiscard
        {
            get
            {
                return m_nCount <= 0;
            }
        }

        private float						m_fLastShotTime         	= 0.0f;
        private IXLog m_log = XLog.GetLog<CanisterController>();

        public CanisterController(PlaneBase plane) : base(plane)
        {
            
        }

        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }

            // A refused volley spends no ammo and leaves the timer unchanged.
            if (Time.time - m_fLastShotTime < (1.0f / Frequency))
            {
                return false;
            }

            // 计算减去的剩余数量
            m_nCount--;

            // 开始计时
            m_fLastShotTime         = Time.time;

            BulletBehaviour bullet     = BulletController.CreateNewBulletBehaviour();
            bullet.PlaneId                  = m_plane.Id;
            bullet.Damage                   = DamageValue;
            // Unlike bombs, canister bullets start at the caller's source position.
            bullet.TransformCached.localPosition    = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            bullet.Direction                = vec2Direction;
            bullet.Distance                 = ShotDistance;

            // 设置子弹显示
            bullet.GameObjectCached.SetActive(true);

            // 设置子弹速度
            bullet.Speed                    = Speed;

            bullet = BulletController.CreateNewBulletBehaviour();
            bullet.PlaneId = m_plane.Id;
            bullet.Damage = DamageValue;
            bullet.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            // The Vector2 widens to a Vector3 with z = 0 so the quaternion can rotate it.
            Vector3 vec3SideDirection = vec2Direction;
            // A +15 degree rotation about z turns counterclockwise: an aim of (0, 1) becomes about
            // (-0.26, 0.97).
            vec3SideDirection = Quaternion.Euler(0f, 0f, 15f) * vec3SideDirection;
            bullet.Direction = new Vector2(vec3SideDirection.x, vec3SideDirection.y);
            bullet.Distance = ShotDistance;

            // 设置子弹显示
            bullet.GameObjectCached.SetActive(true);

            // 设置子弹速度
            bullet.Speed = Speed;

            bullet = BulletController.CreateNewBulletBehaviour();
            bullet.PlaneId = m_plane.Id;
            bullet.Damage = DamageValue;
            bullet.TransformCached.localPosition = new Vector3(vec2SrcPos.x, vec2SrcPos.y, 0f);
            vec3SideDirection = vec2Direction;
            // The -15 degree copy mirrors it, giving about (0.26, 0.97) for the same aim.
            vec3SideDirection = Quaternion.Euler(0f, 0f, -15f) * vec3SideDirection;
            bullet.Direction = new Vector2(vec3SideDirection.x, vec3SideDirection.y);
            bullet.Distance = ShotDistance;

            // 设置子弹显示
            bullet.GameObjectCached.SetActive(true);

            // 设置子弹速度
            bullet.Speed = Speed;

            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        public static void ProcessBullet(BulletBehaviour bulletBehaviour, PlaneBase targetPlane)
        {
            // Canister hits are resolved by the same code as ordinary bullets.
            BulletController.ProcessBullet(bulletBehaviour, targetPlane);
        }

        // 最好从这里面获取对象
        private static LinkedList<BulletBehaviour>	m_linkedListBullet	= new LinkedList<BulletBehaviour>();
    }
}
