/*
 * Models one plane in a 2D arena. It holds the plane's position, flight and facing directions, HP,
 * score, weapon controller and rush state, and a PlaneBehaviour on an instantiated model that
 * mirrors this state on screen. The constructor picks a plane type, which loads config values and
 * the model; once a model is attached, the stored state is pushed into it. Update runs each frame
 * and, while the plane is alive, steers the facing toward the flight direction. It then derives
 * the speed (crash, impulse, rush, dive), moves the plane, and kills it after it stays out of
 * bounds too long. The Hp setter drives being hit, death, crash recovery, clamping and the HP bar;
 * items, shooting and rebirth swap weapon controllers.
 */
using System;
using System.Collections.Generic;
using Common;
using Utility.Export;
using UnityEngine;
using Config;
using norleTia.Audio;
using Client.UI;
using Client.UI.UICommon;
using Client.Item;
using Client.GameMain;
using Game;
using Client.Bullet;
using Effect;

namespace Client.Plane
{
    /// <summary>
    /// 所有飞机类的基类
    /// </summary>
    public class PlaneBase : IDisposable, IHero
    {
        public uint Id
        {
            get
            {
                return m_unId;
            }
        }
        public int TypeId
        {
            get
            {
                return m_nTypeId;
            }
        }

        public uint TargetPlaneId { get { return m_unTargetPlaneId; } }

        Vector2 m_vec2Pos = new Vector2(0f, -0.5f); //屏幕位置

        public Vector2 Pos
        {
            get
            {
                return m_vec2Pos;
            }
        }

        public string Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
                if (null != m_planeBehaviour)
                {
                    m_planeBehaviour.SetName(m_strName);
                }
            }
        }

        /// <summary>
        /// World position of the model's transform, unlike Pos, which is the 2D local position kept
        /// here; zero while no model exists.
        /// </summary>
        public Vector3 RealPos3D
        {
            get
            {
                if(null!=m_planeBehaviour)
                {
                    return m_planeBehaviour.TransCached.position;
                }
                return Vector3.zero;
            }
        }

        //翻转后基本模型朝向是向下的，所以此处方向和php那边是相反的
        protected Vector2 m_vec2Direction = Vector2.up; //实际飞行方向
        /// <summary>
        /// Update eases this toward m_vec2Direction each frame; shooting and movement use this
        /// facing, not the requested direction.
        /// </summary>
        protected Vector2 m_vec2ModelShowDir = Vector2.up; //模型显示方向
        public bool IsOutRange
        {
            get
            {
                // The same half length bounds both axes, so the tested area is a square centred on
                // the origin.
                if (m_vec2Pos.x < -DlgBackGround.singleton.ScreenHalfLength || m_vec2Pos.x > DlgBackGround.singleton.ScreenHalfLength || m_vec2Pos.y > DlgBackGround.singleton.ScreenHalfLength
                    || m_vec2Pos.y < -DlgBackGround.singleton.ScreenHalfLength)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsInDeadRange
        {
            get
            {
                return m_bHasInDeadRange;
            }

        }

        public Vector2 ShotStartPos
        {
            get
            {
                Vector2 vec = m_vec2Pos;
                if (null != m_planeBehaviour)
                {
                    // Spawns shots just outside the collider along the facing, e.g. radius 30
                    // facing up gives a point 32 units above the plane.
                    vec = m_vec2Pos + m_vec2ModelShowDir * (m_planeBehaviour.ColliderRadius + 2);
                }
                return vec;
            }
        }
        public Vector2 ShotDirection
        {
            get
            {
                return m_vec2ModelShowDir;
            }
        }

        private int m_nHp = 500; //血量
        private int m_nHpMax = 500; //血量上限
        public int Hp
        {
            get
            {
                return m_nHp;
            }
            set
            {
                // Only a decrease counts as a hit, which also stamps the time that AutoAddHp waits
                // on.
                if (value < m_nHp)
                {
                    OnBeAttack();
                }
                m_nHp = value;
                // Zero or below pins HP at 0 and fires OnDead once; the m_bIsDead guard stops
                // repeated death handling while HP stays at 0.
                if (m_nHp <= 0)
                {
                    m_nHp = 0;
                    if (!m_bIsDead)
                    {
                        OnDead();
                    }

                }
                else
                {
                    // Recovering to at least half the maximum ends a crash, e.g. max 500 needs 250
                    // or more.
                    if (m_nHp >= 0.5f * m_nHpMax)
                    {
                        IsCrash = false;
                    }
                }

                // Clamped to the maximum after the death check, so healing past the cap is cut
                // back, e.g. 480 + 40 with max 500 stores 500.
                m_nHp = Math.Min(m_nHp, m_nHpMax);

                if (null != m_planeBehaviour)
                {
                    // The HP bar gets a 0..1 ratio; a non-positive maximum shows 0 instead of
                    // dividing by zero.
                    float hp = HpMax > 0 ? (float)Hp / HpMax : 0;
                    m_planeBehaviour.SetHp(hp);
                }
            }
        }
        public int HpMax
        {
            get
            {
                return m_nHpMax;
            }
            set
            {
                // Stores the cap only; the current HP is not clamped until Hp is next assigned.
                m_nHpMax = value;
            }
        }

        private float m_fInitSpeedValue = 240f; //正常飞行速度，一定不会小于等于0
        private Vector2 m_vect2Speed = Vector2.up * 200f; //实际飞行速度，向量的长度将会大于0

        public bool Role { get { return m_bRole; } set { m_bRole = value; } }
        private bool m_isCrashAnim = false;
        private bool m_bHasInDeadRange = false;
        private float m_fInDeadRangeStartTime = 0f;
        private float m_fExceedTopOrBottomStartTime = 0f;

        private bool m_bIsCrash = false;
        private float m_fCrashStartTime = 0f;

        private int m_nTypeId = 0;
        private uint m_unId = 0;
        private PlaneBehaviour m_planeBehaviour = null;

        private bool m_bActive = true;
        private bool m_bDisposed = false;
        private bool m_bIsError = false;
        private bool m_bRole = false;

        private float m_fDeadStartTime = 0f; //飞机死亡的时间
        public bool IsDead
        {
            get
            {
                return m_bIsDead;
            }
        }
        public float HasDeadTime
        {
            // Seconds since OnDead stamped the death, while HP is at 0; otherwise 0.
            get
            {
                if (m_nHp <= 0)
                {
                    return Time.time - m_fDeadStartTime;
                }
                return 0f;
            }
        }
        private bool m_bIsDead = false;
        private string m_strName = string.Empty;

        private int m_nPoint = 0; //分数
        private int m_nExp = 0; //经验
        private int m_nLevel = 1;
        private float m_fLastBeAttackedTime = 0f; //上次被攻击到的时间
        private float m_fLastAddHpTime = 0f; //上次自动恢复血量的时间   

        public bool IsDive
        {
            get { return m_bIsDive; }
            set { m_bIsDive = value; }
        }
        private bool m_bIsDive = false; //是否在俯冲
        private float m_fDiveDuration = 0f; //俯冲的计时器

        /// <summary>
        /// A protected plane has its collider turned off; OnLoadModelFinished reapplies this to a
        /// freshly loaded model.
        /// </summary>
        public bool IsInProtect { get { return m_bIsInProtect; } set { m_bIsInProtect = value; if (m_planeBehaviour != null) { m_planeBehaviour.EnableCollider(!m_bIsInProtect); } } }
        private bool m_bIsInProtect = false;

        public bool IsStar{ get { return m_bIsStar; } set { m_bIsStar = value; } }
        private bool m_bIsStar = false;

        public bool IsError
        {
            get
            {
                return m_bIsError;
            }
        }

        public Transform Body
        {
            get
            {
                if (null == m_planeBehaviour) return null;
                return m_planeBehaviour.TransCached;
            }
        }

        public int BulletCount
        {
            get
            {
                if (null != m_weaponControl)
                {
                    return m_weaponControl.Count;
                }
                return 0;
            }
        }

        public uint BulletId
        {
            get
            {
                if (null != m_weaponControl)
                {
                    return m_weaponControl.TypeId;
                }
                // With no controller, reports the plain bullet item id, the same id that Shot and
                // Reborn fall back to.
                return (uint)Game.DataItem.DataItem_ID.BULLET;
            }
        }

        public int Point
        {
            set
            {
                m_nPoint = value;
            }
            get
            {
                return m_nPoint;
            }
        }
        public int Exp
        {
            set
            {
                m_nExp = value;
            }
            get
            {
                return m_nExp;
            }
        }

        public bool IsInImpulse
        {
            get
            {
                // True while at least one impulse behaviour is registered; Update then uses
                // m_fImpulseSpeed as the base speed.
                return m_setImpulseBehaviour.Count > 0;
            }
        }

        public float Height
        {
            get
            {
                return 1f;
            }
        }

        public Vector3 MovingPos
        {
            get
            {
                return RealPos3D;
            }
        }

        /// <summary>
        /// These hand and special transforms, like MovingPos and Height, satisfy IHero by pointing
        /// at the model root, so anything attached to them follows the body; they are null while no
        /// model is loaded.
        /// </summary>
        public Transform LeftHand
        {
            get
            {
                return Body;
            }
        }

        public Transform RightHand
        {
            get
            {
                return Body;
            }
        }

        public Transform RightSpecialTrans
        {
            get
            {
                return Body;
            }
        }

        public Transform LeftSpecialTrans
        {
            get
            {
                return Body;
            }
        }

        public Transform OtherSpecialTrans
        {
            get
            {
                return Body;
            }
        }

        protected uint m_unTargetPlaneId = 0u;

        /// <summary>
        /// Registered behaviours are counted, not inspected: Update only checks whether each set is
        /// non-empty. Adding the same behaviour twice keeps one entry.
        /// </summary>
        private HashSet<ImpulseBehaviour> m_setImpulseBehaviour = new HashSet<ImpulseBehaviour>();
        private HashSet<RushBehaviour> m_setRushBehaviour = new HashSet<RushBehaviour>();

        float m_fImpulseSpeed = 0f;
        /// <summary>
        /// Multiplier applied to the base speed while any rush behaviour is registered, e.g. 240
        /// becomes 360.
        /// </summary>
        float m_fRushFactor = 1.5f;

        protected BaseWeaponController m_weaponControl = null;
        protected RushController m_rushControl = null;

        /// <summary>
        /// Trail colours set by the weapon in use; white marks plain bullets and is restored by
        /// Shot and Reborn.
        /// </summary>
        private Color m_colorBullet = new Color(1, 1, 1);
        private Color m_colorMissile = new Color(1f, 0, 0);
        private Color m_colorLaser = new Color(0f, 234f / 255f, 1f);
        private Color m_colorCanister = new Color(1f, 222f / 255f, 0f);
        private Color m_colorBomb = new Color(1f, 177f / 255f, 0f);
        private Color m_colorImpulse = new Color(228f / 255f, 0f, 225f / 255f);
        private Color m_colorSuperLaser = new Color(1f, 0f, 0f);

        private IXLog m_log = XLog.GetLog<PlaneBase>();

        public PlaneBase(uint unPlaneId, int nPlaneTypeId)
        {
            m_unId = unPlaneId;
            // A zero id or non-positive type only raises the error flag; construction still
            // continues.
            if (m_unId == 0 || nPlaneTypeId <= 0)
            {
                m_bIsError = true;
            }

            // Setting false only clears the flag; the crash timer and weapon notification run only
            // when it becomes true.
            IsCrash = false;

            // Plain bullets are the default weapon and exist before the model is loaded.
            m_weaponControl = new BulletController(this);

            // A type id of 0 equals the initial m_nTypeId, so ChangePlaneType returns early and no
            // model is loaded.
            ChangePlaneType(nPlaneTypeId);
        }

        ~PlaneBase()
        {
            Dispose(false);
        }

        public void SetActive(bool bActive)
        {
            // Kept so that a model loaded later starts with the same active state.
            m_bActive = bActive;
            if (null != m_planeBehaviour)
            {
                m_planeBehaviour.GameObjectCached.SetActive(bActive);
            }
        }

        public void ChangePlaneType(int nPlaneTypeId)
        {
            // Reselecting the current type keeps the HP, speed and model as they are.
            if (m_nTypeId == nPlaneTypeId)
            {
                return;
            }

            m_nTypeId = nPlaneTypeId;

            // Fallback model, used when the type has no config entry or its entry names no model
            // file.
            string strModelFile = "Model/Plane/Plane1";
            Game.DataPlane dataPlane = Game.DataPlaneManager.Instance.GetDataById(m_nTypeId);
            if (null != dataPlane)
            {
                // Written to the fields directly, skipping the Hp setter, so no hit, death or bar
                // update happens here; the bar is set when the model loads.
                m_nHp = dataPlane.Hp;
                m_nHpMax = dataPlane.Hp;

                m_fInitSpeedValue = dataPlane.Speed;

                if (!string.IsNullOrEmpty(dataPlane.ModelFile))
                {
                    strModelFile = string.Format("Model/Plane/{0}", dataPlane.ModelFile);
                }
            }

            ChangeModel(strModelFile);
        }

        public void SetPosition(Vector2 pos)
        {
            m_vec2Pos = pos;
            if (null != m_planeBehaviour)
            {
                // The model sits under a shared root, so the 2D position becomes its local
                // position with z at 0.
                m_planeBehaviour.TransCached.localPosition = new Vector3(m_vec2Pos.x, m_vec2Pos.y, 0);
            }
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        public void SetRandomPos()
        {
            Vector2 vec2Pos = Vector2.zero;
            // The integer overload of Range excludes its maximum, so each coordinate lies in
            // -700..699.
            vec2Pos.x = UnityEngine.Random.Range(-700, 700);
            vec2Pos.y = UnityEngine.Random.Range(-700, 700);
            SetPosition(vec2Pos);
        }

        /// <summary>
        /// 设置随机朝向
        /// </summary>
        public void SetRandomDir()
        {
            Vector2 vec2Dir = Vector2.up;
            vec2Dir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
            vec2Dir.y = UnityEngine.Random.Range(-1.0f, 1.0f);
            SetDirection(vec2Dir.normalized);
        }

        public void SetDirection(Vector2 direction)
        {
            // Normalised here, so callers may pass any length; Update compares it with the facing
            // by angle only.
            m_vec2Direction = direction.normalized;
        }

        /// <summary>
        /// 更新模型的朝向
        /// </summary>
        private void UpdateModelDirection()
        {
            if (null != m_planeBehaviour)
            {
                m_planeBehaviour.UpdateDirection(m_vec2ModelShowDir);
            }
        }

        //吃到一颗星
        public void AddStar()
        {
            // A star gives 5 points and 20 HP. It starts a short one-second rush only when the
            // plane is neither diving nor already starred.
            m_nPoint += 5;
            Hp += 20;
            if (!m_bIsDive && !IsStar)
            {
                IsStar = true;
                float life = 1f;
                AddRush(life);
            }
        }

        public void AddRush(float life)
        {
            // Each call replaces the previous rush controller, fires it once from the muzzle point
            // along the facing, and lives for the given time.
            m_rushControl = new RushController(this);
            m_rushControl.Frequency = 1.0f;
            m_rushControl.LifeTime = life;
            m_rushControl.ShotOnce(ShotStartPos, ShotDirection);
        }

        /// <summary>
        /// 添加物品
        /// </summary>
        /// <param name="unItemTypeId"></param>
        public void AddItem(uint unItemTypeId)
        {
            // Unknown item ids are ignored entirely: no points, HP or sound.
            DataItem item = DataItemManager.Instance.GetDataById((int)unItemTypeId);
            if (null == item)
            {
                return;
            }

            m_nPoint += 10;

            // Every known item heals by the manager's shared amount before its own effect, and a
            // drug then raises HP to the full maximum.
            Hp += PlaneManager.singleton.ItemHpAdd;

            if (item.Type == (int)DataItem.DataItem_SubType.DRUG)
            {
                Hp = HpMax;
                //吃药
                if (Role) AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Drug);
            }
            else
            {
                if (Role) AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_PickItem);
                if (null != m_weaponControl)
                {
                    // Picking up the weapon already held only adds its ammo count; the controller
                    // and its stats stay.
                    if (m_weaponControl.TypeId == item.Id)
                    {
                        //是同把武器
                        m_weaponControl.Count += item.Count;
                    }
                    else
                    {
                        //更换武器
                        if (item.Id == (long)Game.DataItem.DataItem_ID.MISSILE)
                        {
                            m_weaponControl = new MissileController(this);
                            m_planeBehaviour.SetTrailColor(m_colorMissile);
                        }
                        else if (item.Id == (long)Game.DataItem.DataItem_ID.LASER)
                        {
                            m_weaponControl = new LaserController(this);
                            m_planeBehaviour.SetTrailColor(m_colorLaser);
                        }
                        else if (item.Id == (long)Game.DataItem.DataItem_ID.CANISTER)
                        {
                            m_weaponControl = new CanisterController(this);
                            m_planeBehaviour.SetTrailColor(m_colorCanister);
                        }
                        else if (item.Id == (long)Game.DataItem.DataItem_ID.BOMB)
                        {
                            m_weaponControl = new BombController(this);
                            m_planeBehaviour.SetTrailColor(m_colorBomb);
                        }
                        else if (item.Id == (long)Game.DataItem.DataItem_ID.IMPULSE)
                        {
                            m_weaponControl = new ImpulseController(this);
                            m_planeBehaviour.SetTrailColor(m_colorImpulse);
                        }
                        else if (item.Id == (long)Game.DataItem.DataItem_ID.SUPERLASER)
                        {
                            m_weaponControl = new SuperLaserController(this);
                            m_planeBehaviour.SetTrailColor(m_colorSuperLaser);
                        }

                        // A newly taken weapon copies count, damage, rate, range and speed from
                        // the item's config.
                        m_weaponControl.TypeId = (uint)item.Id;
                        m_weaponControl.Count = item.Count;
                        m_weaponControl.DamageValue = item.Damage;
                        m_weaponControl.Frequency = item.Rate;
                        m_weaponControl.ShotDistance = item.Range;

                        m_weaponControl.Speed = item.Speed;
                    }
                }

            }

            if (Role)
            {
                // The role plane also reports the pickup to the player singleton, after every
                // branch including the drug.
                PlaneRole.singleton.OnAddItem(unItemTypeId);
            }
        }

        /// <summary>
        /// 重置血量和速度
        /// </summary>
        public void Reset()
        {
            // A type with no config entry leaves HP and speed untouched.
            Game.DataPlane dataPlane = Game.DataPlaneManager.Instance.GetDataById(m_nTypeId);
            if (null == dataPlane)
            {
                return;
            }

            // After a death HP is 0, so a positive configured HP raises it and does not count as a
            // hit.
            Hp = dataPlane.Hp;
            HpMax = dataPlane.Hp;
            m_fInitSpeedValue = dataPlane.Speed;
        }

        /// <summary>
        /// 死亡后重生，随机新建了方向，位置
        /// </summary>
        public void Reborn()
        {
            Reborn(false);
        }

        public virtual void Reborn(bool bPerfect)
        {
            m_bIsDead = false;
            // The player's killer reference is cleared when that killer comes back, not when it
            // dies, so killing it still counts as revenge.
            if (PlaneRole.singleton.KillerId == this.Id)
            {
                PlaneRole.singleton.KillerId = 0;
            }

            // m_bIsDead is cleared first, so setting HP inside Reset does not re-enter death
            // handling.
            Reset();

            // A normal rebirth zeroes the score and falls back to plain bullets; a perfect one
            // keeps both.
            if (!bPerfect)
            {
                m_nPoint = 0;
                m_weaponControl = new BulletController(this);
            }

            m_planeBehaviour.SetTrailColor(m_colorBullet);

            // The plane reappears at a random spot heading a random way, and FadeIn shows the
            // model hidden by OnDead.
            SetRandomPos();
            SetRandomDir();
            FadeIn();
        }
        public virtual void Update()
        {
            try
            {
                // Dead planes neither steer nor move, so their position stays where they died.
                if (IsDead)
                {
                    return;
                }

                //改变模型的朝向
                float deflect = Vector2.Angle(m_vec2ModelShowDir, m_vec2Direction);
                // The blend step grows with the angle left to turn, e.g. 90 degrees at a 0.02 s
                // frame gives t = 0.54, so sharp turns close faster than small ones.
                m_vec2ModelShowDir = Vector2.Lerp(m_vec2ModelShowDir.normalized, m_vec2Direction.normalized, Time.deltaTime * deflect * 0.3f);
                UpdateModelDirection();

                if (IsCrash) //坠机
                {
                    // The blend factor grows with time since the crash began: vertical speed
                    // reaches -600 after 1 s and horizontal speed reaches 0 after 2 s.
                    m_vect2Speed.y = Mathf.Lerp(m_vect2Speed.y, -600, (Time.time - m_fCrashStartTime) * 1);
                    m_vect2Speed.x = Mathf.Lerp(m_vect2Speed.x, 0, (Time.time - m_fCrashStartTime) * 0.5f);

                    // A crashing plane is killed once it falls 10 below the bottom edge.
                    if (Pos.y < -DlgBackGround.singleton.ScreenHalfLength - 10)
                    {
                        Hp = 0;
                    }
                }
                else
                {
                    // Regeneration and all speed logic below run only while not crashing.
                    AutoAddHp();

                    float speed = m_fInitSpeedValue;
                    if (m_setImpulseBehaviour.Count > 0)
                    {
                        // Impulse replaces the plane's own speed rather than adding to it; rush
                        // then scales whichever base applies.
                        speed = m_fImpulseSpeed;
                    }
                    if (m_setRushBehaviour.Count > 0)
                    {
                        speed *= m_fRushFactor;
                    }

                    float accelerate = 1f; //正常状态下，加速度不变
                    // Only turns sharper than 45 degrees get the 1.5 boost; the other branches
                    // keep 1.
                    if (deflect > 45f) accelerate = 1.5f; //加速飞行

                    else if (deflect > 20f) accelerate = 1f; //正常飞行，加速度不变

                    else accelerate = 1f; //正常飞行，加速度不变

                    //俯冲
                    Vector2 dir = m_vec2ModelShowDir.normalized;
                    float pitchAngle = 0f;
                    // Pitch is measured from the horizontal axis on the side the nose points to,
                    // so it ranges 0..90 degrees.
                    if (dir.x < 0) pitchAngle = Vector2.Angle(m_vec2ModelShowDir, -Vector2.right);
                    else pitchAngle = Vector2.Angle(m_vec2ModelShowDir, Vector2.right);

                    // Nose below horizontal by more than 30 degrees counts toward a dive; any
                    // other heading resets the timer and ends the dive.
                    if (dir.y < 0 && pitchAngle > 30f)
                    {
                        m_fDiveDuration += Time.deltaTime;
                        //俯冲执行
                        if (m_fDiveDuration > 1.0f && !m_bIsDive && !IsStar)
                        {
                            m_bIsDive = true; //正在俯冲
                            //吃星&俯冲 同时生效时
                            // 角色，当在吃“星星”的时候进行俯冲，此时冲击状态不被激活，仅执行吃“星星”后的效果。      在俯冲状态下，得分道具不增加冲击状态。
                            // 角色俯冲下后，进而吃“星星”可叠加至冲击状态。
                            m_bIsStar = false;
                            float life = 1000f;
                            AddRush(life);
                        }
                    }
                    else
                    {
                        m_bIsDive = false;
                        m_fDiveDuration = 0;
                    }
                    // Speed falls as the turn angle grows, e.g. speed 240 with 30 degrees left
                    // gives 200, and 90 degrees with the 1.5 boost gives 180.
                    m_vect2Speed = m_vec2ModelShowDir.normalized * speed * (180f - deflect) / 180f * accelerate; //角度直接影响速度

                    if (Pos.y < -DlgBackGround.singleton.ScreenHalfLength - 10)
                    {
                        // Below the bottom edge the vertical speed is eased toward +speed,
                        // climbing faster the longer the plane has been down; the blend reaches 1
                        // after 1.25 s.
                        m_vect2Speed.y = Mathf.Lerp(m_vect2Speed.y, speed, (Time.time - m_fExceedTopOrBottomStartTime) * 0.8f);
                    }
                    else
                    {
                        // Refreshed every frame while in range, so it holds the moment the plane
                        // last dropped below the bottom.
                        m_fExceedTopOrBottomStartTime = Time.time;
                    }
                }

                Vector2 delta = m_vect2Speed * Time.deltaTime;
                Vector2 pos = Pos + delta;

                SetPosition(pos);

                // Taller screens raise the top limit, e.g. ratio 1.5 adds half the criterion
                // length to 1280; ratios below 1 add nothing.
                float ratioView = Mathf.Max(ConfigManager.singleton.MyConfigData.ScreenRatio - 1, 0f);
                // Sides and top are checked here; the bottom has its own handling above.
                if (Pos.x < -DlgBackGround.singleton.ScreenHalfLength || Pos.x > DlgBackGround.singleton.ScreenHalfLength
                    || Pos.y > (1280 + ratioView * DlgBackGround.singleton.ScreenHalfLengthCriterion))
                {
                    if (m_bHasInDeadRange)
                    {
                        // The timer starts on the first frame out of bounds and is cleared by any
                        // frame back inside, so only over 3 s continuously outside kills the
                        // plane.
                        if (Time.time - m_fInDeadRangeStartTime > 3) //在三秒钟之内回到屏幕视野内可以继续存在，否则死亡 
                        {
                            Hp = 0;
                        }
                    }
                    else
                    {
                        m_fInDeadRangeStartTime = Time.time;
                    }
                    m_bHasInDeadRange = true;
                }
                else
                {
                    m_bHasInDeadRange = false;
                }

                if (m_bRole)
                {
                    // Only the role plane drives the camera, using the position just set this
                    // frame.
                    CameraManager.singleton.UpdatePosition(pos);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so a failing frame does not reach the
                // caller of Update.
                m_log.Fatal(e.ToString());
            }
        }

        public bool Shot()
        {
            if (null == m_weaponControl)
            {
                m_log.Error("null == m_bulletControl");
                return false;
            }
            if (IsDead)
            {
                return false;
            }

            // A spent weapon reverts to plain bullets before firing, so the plane can still shoot.
            if (m_weaponControl.IsNeedDiscard)
            {
                m_weaponControl = new BulletController(this);
            }

            // Resets the trail to white whenever the plane holds plain bullets, including right
            // after a spent weapon is dropped.
            if (this.BulletId == (uint)DataItem.DataItem_ID.BULLET)
            {
                m_planeBehaviour.SetTrailColor(m_colorBullet);
            }

            // The returned value is the controller's own result for this attempt, e.g. false when
            // its rate forbids a shot.
            return m_weaponControl.ShotOnce(ShotStartPos, ShotDirection);
        }

        public void OnBeAttack()
        {
            m_fLastBeAttackedTime = Time.time;
            if (Role) AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_BeAttack);
        }
        public void OnDead()
        {
            // Set before anything else, so a later Hp assignment while dead cannot call OnDead
            // again.
            m_bIsDead = true;

            if (this.Role)
            {
                PlaneRole.singleton.OnDead();
            }
            // Death time feeds HasDeadTime.
            m_fDeadStartTime = Time.time;
            FadeOut();
            EffectManager.singleton.PlayEffect((int)EffectId.Bomb, this, this);

            // A plane dying with the super laser drops an item where it fell.
            if(this.BulletId == ItemManager.singleton.SuperLaserID)
            {
                ItemManager.singleton.DropItem(Pos);
            }

            // The explosion sound plays for every plane, not just the role plane.
            AudioManager.singleton.Play(ConfigManager.singleton.MyConfigData.Music_Bomb);
        }

        public void OnKillEnemy(PlaneBase plane)
        {
            if (m_bIsDead)
            {
                return;
            }
            // Integer division rounds the victim's score down to hundreds, e.g. victim 250 gives
            // 40 + 2 * 15 = 70 and victim 99 gives 40.
            m_nPoint += 40 + plane.Point / 100 * 15;
            Hp += 40;
            AddExp(1);
            if (Role)
            {
                PlaneRole.singleton.OnKillEnemy(plane);
            }
        }

        /// <summary> 
        /// 成为荣耀的化身
        /// </summary>
        public void OnGetTopPoint()
        {
            DataPlane dataPlane = DataPlaneManager.Instance.GetDataById(m_nTypeId);
            if (null != dataPlane)
            {
                // The maximum is raised by 400 above the configured base, and current HP by 400
                // clamped to that new maximum.
                HpMax = dataPlane.Hp + 400;
                Hp = Hp + 400;
            }
        }

        /// <summary>
        /// 失去荣耀的化身
        /// </summary>
        public void OnLostTopPoint()
        {
            DataPlane dataPlane = DataPlaneManager.Instance.GetDataById(m_nTypeId);
            if (null != dataPlane)
            {
                // Back to the configured cap; HP above it is cut down, lower HP is kept.
                HpMax = dataPlane.Hp;
                Hp = Hp < HpMax ? Hp : HpMax;
            }
        }

        private void AddExp(int nExp)
        {
            m_nExp += nExp;
        }
        public void Add(ImpulseBehaviour behaviour)
        {
            if (null != behaviour)
            {
                m_setImpulseBehaviour.Add(behaviour);
                // The most recently added impulse sets the speed; removing one leaves that value
                // in place, and it is only read while the set is non-empty.
                m_fImpulseSpeed = behaviour.Speed;
            }
        }
        public void Del(ImpulseBehaviour behaviour)
        {
            if (null != behaviour)
            {
                m_setImpulseBehaviour.Remove(behaviour);
            }
        }
        public void Add(RushBehaviour behaviour)
        {
            if (null != behaviour)
            {
                m_setRushBehaviour.Add(behaviour);
            }
        }
        public void Del(RushBehaviour behaviour)
        {
            if (null != behaviour)
            {
                m_setRushBehaviour.Remove(behaviour);
            }
        }

        public void FadeOut()
        {
            if (null != m_planeBehaviour)
            {
                // Hides the model without changing m_bActive, so a later SetActive or model reload
                // can override this.
                m_planeBehaviour.GameObjectCached.SetActive(false);
            }
        }

        public void FadeIn()
        {
            if (null != m_planeBehaviour)
            {
                m_planeBehaviour.GameObjectCached.SetActive(true);
            }
        }

        public void SetColor(UnityEngine.Color col)
        {
            if (null != m_planeBehaviour)
            {
                m_planeBehaviour.SetColor(col);
            }
        }

        public void PlayAnim(EnumAnimType eAnimType)
        {
            PlayAnim(eAnimType, false);
        }
        public void PlayAnim(EnumAnimType eAnimType, bool bLoop)
        {
            if (null != m_planeBehaviour)
            {
                m_planeBehaviour.PlayAnim(eAnimType, bLoop);
            }
        }

        #region IDisposable Member

        public bool IsCrash
        {
            get
            {
                return m_bIsCrash;
            }
            set
            {
                m_bIsCrash = value;

                if (m_bIsCrash)
                {
                    // Marks when the fall began; Update's crash blending is timed from it.
                    m_fCrashStartTime = Time.time;
                    if (null != m_weaponControl)
                    {
                        // The current weapon is told of the crash only when the flag turns on.
                        m_weaponControl.OnPlaneCrash();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal makes the finalizer unnecessary.
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so the model is destroyed at most once.
            if (m_bDisposed)
            {
                return;
            }

            if (null != m_planeBehaviour)
            {
                // The model is destroyed whether called from Dispose or the finalizer.
                UnityEngine.Object.Destroy(m_planeBehaviour.GameObjectCached);
                m_planeBehaviour = null;
            }

            m_bDisposed = true;
        }

        private void ChangeModel(string strModelFile)
        {
            // Loads synchronously from Resources; a missing asset is logged and any existing model
            // stays in place.
            UnityEngine.GameObject objFind = UnityEngine.Resources.Load(strModelFile) as UnityEngine.GameObject;
            if (null != objFind)
            {
                OnLoadModelFinished(objFind);
            }
            else
            {
                m_log.Error(string.Format("null == obj:{0}", strModelFile));
            }
        }

        private void OnLoadModelFinished(UnityEngine.GameObject obj)
        {
            if (null == obj)
            {
                return;
            }

            UnityEngine.GameObject goModel = UnityEngine.GameObject.Instantiate(obj) as UnityEngine.GameObject;
            if (null == goModel)
            {
                return;
            }

            UnityEngine.Transform transform = goModel.transform;
            // Placed under the shared plane root with a reset local transform; SetPosition below
            // then moves it to the stored position.
            transform.parent = UnityGameEntry.Instance.PlaneRoot;
            transform.localPosition = UnityEngine.Vector3.zero;
            transform.localScale = UnityEngine.Vector3.one;
            transform.localEulerAngles = UnityEngine.Vector3.zero;

            if (null != m_planeBehaviour)
            {
                // The previous model is destroyed only after the new one is created, so a failed
                // instantiate leaves the old model in use.
                UnityEngine.Object.Destroy(m_planeBehaviour.GameObjectCached);
                m_planeBehaviour = null;
            }
            m_planeBehaviour = goModel.AddComponent<PlaneBehaviour>();
            // Back reference from the component to this plane.
            m_planeBehaviour.PlaneBase = this;

            // Replays the state kept on this object (active flag, position, name, HP ratio,
            // protection) onto the new model, since setters made before it existed had nothing to
            // update.
            SetActive(m_bActive);
            SetPosition(m_vec2Pos);

            m_planeBehaviour.SetName(m_strName);

            float hp = HpMax > 0 ? (float)Hp / HpMax : 0;
            m_planeBehaviour.SetHp(hp);

            m_planeBehaviour.EnableCollider(!m_bIsInProtect);
        }

        private void AutoAddHp()
        {
            // Regeneration starts only after 5 s without losing HP and then ticks at most once per
            // second.
            if (UnityEngine.Time.time - m_fLastBeAttackedTime > 5.0f) //5.0s 未被攻击
            {
                if (UnityEngine.Time.time - m_fLastAddHpTime > 1f) //恢复时间间隔
                {
                    // Each tick adds 10% of the maximum, truncated, e.g. max 500 gives 50 per
                    // tick; the setter clamps the total to the maximum.
                    Hp += (int)(HpMax * 0.1f); //恢复血量值为 血量上限的 10%
                    m_fLastAddHpTime = UnityEngine.Time.time;
                }
            }
        }
    }
}
