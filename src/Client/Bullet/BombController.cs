/*
 * Fires bombs for a plane and resolves their hits. ShotOnce waits 1/Frequency seconds between
 * shots, spends one unit of ammo and launches a pooled BombBehaviour just below the plane, and
 * IsNeedDiscard reports true once ammo reaches zero. When a bomb touches a plane, ProcessBomb
 * applies scaled damage, credits kills and recycles the bomb. All bomb controllers share one
 * static free list: DeleteBomb deactivates a bomb and appends it, and CreateNewBombBehaviour
 * reuses the first free bomb or builds one from the prefab.
 */
using Utility.Export;
using Client.Plane;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Client.Bullet
{
    public class BombController : BaseWeaponController
    {
        public override uint TypeId
        {
            get
            {
                return (uint)Game.DataItem.DataItem_ID.BOMB;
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
        private IXLog m_log = XLog.GetLog<BombBehaviour>();

        public BombController(PlaneBase plane) : base(plane)
        {
            
        }

        public override bool ShotOnce(Vector2 vec2SrcPos, Vector2 vec2Direction)
        {
            if (null == m_plane)
            {
                return false;
            }

            // Cooldown check: at Frequency 10, a second shot within 0.1 s of the last one is
            // refused without spending ammo.
            if (Time.time - m_fLastShotTime < (1.0f / Frequency))
            {
                return false;
            }

            // 计算减去的剩余数量
            m_nCount--;

            // 开始计时
            m_fLastShotTime         = Time.time;

            BombBehaviour bullet     = CreateNewBombBehaviour();
            bullet.PlaneId                  = m_plane.Id;
            bullet.Damage                   = DamageValue;
            // The bomb starts 50 units below the plane's current position; vec2SrcPos is only
            // passed on to the base sound call.
            bullet.TransformCached.localPosition    = new Vector3(m_plane.Pos.x, m_plane.Pos.y - 50, 0f);
            bullet.Direction                = vec2Direction;



            // 设置子弹显示
            bullet.GameObjectCached.SetActive(true);

            // 设置子弹速度
            bullet.Speed                    = Speed;

            // 开启下落
            bullet.EnableIdle();

            base.ShotOnce(vec2SrcPos, vec2Direction);
            return true;
        }

        /// <summary>
        /// Returns with the bomb left live when either side is missing or in error, when the target
        /// is already dead or fired it, or when the attacker no longer exists.
        /// </summary>
        public static void ProcessBomb(BombBehaviour bombBehaviour, PlaneBase targetPlane)
        {
            if (null == bombBehaviour || targetPlane == null || targetPlane.IsError || targetPlane.IsDead)
            {
                return;
            }

            // A plane is never hurt by its own bomb; the bomb stays live and keeps falling.
            if (targetPlane.Id == bombBehaviour.PlaneId)
            {
                // 自己的炸弹
                return;
            }

            PlaneBase planeAttack = Singleton<PlaneManager>.singleton.GetPlane(bombBehaviour.PlaneId);

            if (planeAttack == null || planeAttack.IsError)
            {
                return;
            }

            // 默认是 100 百分比
            int damageRatio = 100;

            // Damage ratio in percent: a Role target takes the attacker's PlaneAI DamageRatio, a
            // hit between two non-Role planes uses 50, and a Role attacker hitting a non-Role
            // plane keeps 100.
            if (targetPlane.Role)
                damageRatio = (planeAttack as PlaneAI).DamageRatio;
            else if (!planeAttack.Role && !targetPlane.Role) 
                damageRatio = 50;

            // Integer math: Damage 50 at ratio 50 removes 50*50/100 = 25 Hp, and Damage 3 at ratio
            // 50 removes 150/100 = 1.
            targetPlane.Hp -= bombBehaviour.Damage * damageRatio / 100;

            // Dead targets were turned away above, so this branch runs only on the hit that leaves
            // the target dead.
            if (targetPlane.IsDead)
            {
                // used to add or deduct score
                planeAttack.OnKillEnemy(targetPlane);

                if (targetPlane.Role)
                {
                    Singleton<PlaneRole>.singleton.OnBeKill(planeAttack);
                }
            }

            // 显示子弹爆炸光效
            Singleton<Client.GameMain.BulletEffectController>.singleton.ShotOnce(bombBehaviour.TransformCached.position, -Vector2.up);

            DeleteBomb(bombBehaviour);           
        }

        public static void DeleteBomb(BombBehaviour bomb)
        {
            if (null == bomb)
            {
                return;
            }

            bomb.GameObjectCached.SetActive(false);
            // The bomb joins the shared free list, which CreateNewBombBehaviour reads from the
            // front.
            m_linkedListBullet.AddLast(bomb);
        }
        // 最好从这里面获取对象
        private static string m_strBulletModelPath = "Model/Weapon/Bullet/BombBullet";
        private static LinkedList<BombBehaviour>	m_linkedListBullet	= new LinkedList<BombBehaviour>();

        private static BombBehaviour CreateNewBombBehaviour()
        {
            BombBehaviour result = null;

            // 判断是否有废弃不在使用得对象
            if (m_linkedListBullet.Count > 0)
            {
                // 返回结果对象
                result = m_linkedListBullet.First.Value;

                // 从链表里面删除
                m_linkedListBullet.RemoveFirst();

                // Reactivating a reused bomb restarts its spawn time through OnEnable.
                result.GameObjectCached.SetActive(true);

                return result;
            }

            // With no free bomb, a new one is built from the prefab at this Resources path and
            // parented under the bullets root with its local transform reset; an error is logged
            // if the load returns null.
            GameObject itemPrefab = Resources.Load(m_strBulletModelPath) as GameObject;

            if (null == itemPrefab)
            {
                XLog.Log.Error(string.Format("null == itemPrefab:{0}", m_strBulletModelPath));
            }

            GameObject itemObject = GameObject.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemTransform = itemObject.transform;
            itemTransform.parent = UnityGameEntry.Instance.BulletsRoot;
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            itemTransform.localEulerAngles = Vector3.zero;

            // The behaviour is added at runtime, not taken from the prefab.
            result = itemObject.AddComponent<BombBehaviour>();

            return result;
        }
    }
}
