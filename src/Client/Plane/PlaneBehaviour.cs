/*
 * Drives one plane's scene object. Awake looks up the model sprite, trail, HP bar, name label,
 * laser child and 2D circle collider under fixed child paths. The public setters then change
 * facing, colour, HP, name and laser visibility through them. Facing is shown by picking one of
 * six pre-drawn angle sprites, then mirroring and rotating it. The crash, delayed-colour and
 * timed-laser methods are coroutines to be run through StartCoroutine. Contact between two planes
 * is resolved in OnTriggerEnter2D, where one plane of the pair subtracts HP from both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UtilityTool;
using UILib;
using UILib.Export;
using Client.UI;
using Client.UI.UICommon;

namespace Client.Plane
{
    //飞机
    class PlaneBehaviour : MonoBehaviour
    {
        #region Property
        //飞机基类
        public PlaneBase PlaneBase
        {
            set { m_plane = value; }
            get { return m_plane; }
        }
        //cached物体
        public GameObject GameObjectCached
        {
            get { return m_gameObjectCached; }
        }
        //碰撞盒子
        public float ColliderRadius
        {
            // Falls back to a radius of 28 when no CircleCollider2D was found in Awake, so callers
            // still get a size.
            get { return (null != m_circleCollider) ? m_circleCollider.radius : 28f; }
        }
        public Transform TransCached
        {
            get { return m_transformCached; }
        }
        public Transform TransRaidCached
        {
            get { return m_transformRaidCached; }
        }
        
        #endregion

        /// <summary>
        /// With the collider off, Unity sends no trigger contacts for this plane, so
        /// OnTriggerEnter2D cannot apply contact damage between it and another plane.
        /// </summary>
        public void EnableCollider(bool bEnable)
        {
            if (m_circleCollider != null)
            {
                m_circleCollider.enabled = bEnable;
            }
        }
        //更新飞机朝向
        public void UpdateDirection(Vector2 dir)
        {
            UpdateModelDir(dir);
        }
        //播放碰撞动画
        public IEnumerator PlayCrashAnim(Vector2 dir)
        {
            IsPlayCrashAnim = true;
            float y = dir.y;
            float interval = 0.5f;
            for (int i = 0; i < 8; ++i)
            {
                y -= 0.1f * interval;
                PlayCrashClip(dir.x, y);
                //飞机向上位移
                yield return new WaitForSeconds(0.03f);
            }
            for (int i = 0; i < 8; ++i)
            {
                y += 0.1f * interval;
                PlayCrashClip(dir.x, y);    
                //飞机向上位移
                yield return new WaitForSeconds(0.03f);       
            }
            IsPlayCrashAnim = false;
            yield return null;
        }
        /// <summary>
        /// Redraws the facing from one (x, y) pair; each step of the crash wobble goes through
        /// here.
        /// </summary>
        private void PlayCrashClip(float x, float y)
        {
            Vector2 vDir = new Vector2(x, y);
            UpdateModelDir(vDir);
            
        }
        /// <summary>
        /// With bCrash set, it shows dir lowered by 1 in y after 0.2 s, then raised by 1 after
        /// another 0.2 s, so it ends on (x, y + 1) rather than on dir. Otherwise it shows dir at
        /// once.
        /// </summary>
        private IEnumerator UpdateModelDir(bool bCrash, Vector2 dir)
        {
            if (bCrash)
            {
                float fElapseTime = 0.2f;
                float fScale = 1.0f;
                yield return new WaitForSeconds(fElapseTime);
                float tempY = dir.y - fScale;
                UpdateModelDir(new Vector2(dir.x, tempY));
                yield return new WaitForSeconds(fElapseTime);
                tempY = dir.y + fScale;
                UpdateModelDir(new Vector2(dir.x, tempY));
            }
            else
            {
                UpdateModelDir(dir);
            } 
            yield return null;
        }
        //飞机朝向
        public void UpdateModelDir(Vector2 dirShow)
        {
            // The angle is unsigned, 0 to 180, measured from straight up, so left and right
            // facings give the same value. The sign is added after the sprite is chosen.
            float fAngle = Vector2.Angle(Vector2.up, dirShow.normalized);     
            // Each sprite covers a 15-degree band near the top and the matching band near the
            // bottom; "90" covers 75 to 105 both included.
            if ((0f <= fAngle && fAngle < 15f) || (165f < fAngle && fAngle <= 180f))
            {
                m_xuiSprite.SetSprite("0_180");
            }
            else if ((15f <= fAngle && fAngle < 30f) || (150f < fAngle && fAngle <= 165f))
            {
                m_xuiSprite.SetSprite("15_165");
            }
            else if ((30f <= fAngle && fAngle < 45f) || (135f < fAngle && fAngle <= 150f))
            {
                m_xuiSprite.SetSprite("30_150");
            }
            else if ((45f <= fAngle && fAngle < 60f) || (120f < fAngle && fAngle <= 135f))
            {
                m_xuiSprite.SetSprite("45_135");
            }
            else if ((60f <= fAngle && fAngle < 75f) || (105f < fAngle && fAngle <= 120f))
            {
                m_xuiSprite.SetSprite("60_120");
            }
            else if (75f <= fAngle && fAngle <= 105f)
            {
                m_xuiSprite.SetSprite("90");
            }

            // Example: (1, 1) and (-1, 1) both give 45 and the "45_135" sprite. For (1, 1) the
            // angle becomes -45, so the sprite keeps a positive x scale and turns -45 degrees
            // about z. For (-1, 1) it stays 45, so the sprite is mirrored with a negative x scale
            // and turns +45.
            if (dirShow.x > 0)
            {
                fAngle = -fAngle;
            }
            // Only the sign of the x scale is changed, so any size already set on the sprite is
            // kept.
            Vector3 vlocalScale = m_xuiSprite.CachedTransform.localScale;
            if (fAngle > 0)
            {
                vlocalScale.x = -Mathf.Abs(vlocalScale.x);
            }
            else
            {
                vlocalScale.x = Mathf.Abs(vlocalScale.x);
            }
            // Straight down, (0, -1), gives 180 and stays positive because x is not above 0, so
            // the sprite is mirrored and turned 180 degrees.
            m_xuiSprite.CachedTransform.localScale = vlocalScale;
            m_xuiSprite.CachedTransform.eulerAngles = new Vector3(0, 0, fAngle);
        }

        //飞机颜色
        public void SetColor(Color col)
        {
            if (null != m_xuiSprite)
            {
                m_xuiSprite.Color = col;
            }
        }
        //延迟设置颜色
        public IEnumerator DelaySetColor()
        {
            // Sets the tint back to white 0.2 s after the coroutine starts, undoing a colour set
            // earlier through SetColor.
            yield return new WaitForSeconds(0.2f);
            SetColor(new Color(1, 1, 1));
        }

        //飞机进度条
        public void SetHp(float fValue)
        {
            if (null != m_xuiProgressHp)
            {
                // The value goes to the progress widget unchanged; no clamping or conversion from
                // HP is done here.
                m_xuiProgressHp.value = fValue;
            } 
        }
        //飞机头顶名字
        public void SetName(string strName)
        {
            if (null != m_xuiLabelName)
            {
                m_xuiLabelName.SetText(strName);
            } 
        }

        #region 飞机尾部颜色
        public void SetTrailColor(Color color)
        {
            if (null != m_weaponTrail)
            {
                m_weaponTrail.SetTrailColor(color);
            }
        }
        #endregion
        #region 设置激光束

        public void DisplayRaid(bool bActive)
        {
            // TransRaidCached comes from the child path Base/Raid found in Awake. SetActive is
            // called only when the requested state differs from the current one.
            if (bActive && !TransRaidCached.gameObject.active)
            {
                TransRaidCached.gameObject.SetActive(true);
            }
            else if (!bActive && TransRaidCached.gameObject.active)
            {
                TransRaidCached.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Shows the laser child for duration seconds, then hides it. If it is started again while
        /// an earlier run is still waiting, the earlier run hides the laser when its own time is
        /// up.
        /// </summary>
        public IEnumerator DisplayRaidDelay(float duration)
        {
            DisplayRaid(true);
            yield return new WaitForSeconds(duration);
            DisplayRaid(false);
        }
        #endregion

        #region 初始化
        //初始化
        void Awake()
        {
            // Each widget lookup uses a fixed child path. When Base/Model, ProgressBar_Hp or
            // Label_Name is missing, an error is logged and a factory-made widget takes the
            // missing one's place.
            m_gameObjectCached = this.gameObject;
            m_transformCached = this.transform;
            m_transformRaidCached = this.transform.Find("Base/Raid");
            Transform transModel = this.transform.Find("Base/Model");
            if (null != transModel)
            {
                // Components are fetched by type name and cast to the widget interface. A
                // component that does not implement it gives null, which leads to the factory
                // fallback below.
                m_xuiSprite = transModel.GetComponent("XUISprite") as IXUISprite;
                Transform transTrail = transModel.FindChild("Trail");
                if (null != transTrail)
                {
                    m_weaponTrail = transTrail.GetComponent<WeaponTrail>();
                }
            }
            if (null == m_xuiSprite)
            {
                XLog.Log.Error("null == m_xuiSprite");
                m_xuiSprite = WidgetFactory.CreateWidget<IXUISprite>();
            }
            XUIObjectBase xuiObjectBase = m_xuiSprite as XUIObjectBase;
            // Every widget is cast to XUIObjectBase and initialised, whether it came from the
            // prefab or from the factory.
            xuiObjectBase.Init();



            //头部进度条
            Transform transProgressHp = this.transform.Find("ProgressBar_Hp");
            if (null != transProgressHp)
            {
                m_xuiProgressHp = transProgressHp.GetComponent("XUIProgress") as IXUIProgress;
            }
            if (null == m_xuiProgressHp)
            {
                XLog.Log.Error("null == m_xuiProgressHp");
                m_xuiProgressHp = WidgetFactory.CreateWidget<IXUIProgress>();
            }
            xuiObjectBase = m_xuiProgressHp as XUIObjectBase;
            xuiObjectBase.Init();



            //头部名字
            Transform transLabelName = this.transform.Find("Label_Name");
            if (null != transLabelName)
            {
                m_xuiLabelName = transLabelName.GetComponent("XUILabel") as IXUILabel;
            }
            if (null == m_xuiLabelName)
            {
                XLog.Log.Error("null == m_xuiLabelName");
                m_xuiLabelName = WidgetFactory.CreateWidget<IXUILabel>();
            }
            xuiObjectBase = m_xuiLabelName as XUIObjectBase;
            xuiObjectBase.Init();

            // The collider is looked up on the root object itself, not on a child. When it is
            // absent, ColliderRadius reports 28 and the collider toggles do nothing.
            m_circleCollider = m_transformCached.GetComponent<CircleCollider2D>();
        }
        
        //开始
        void Start()
        {
            if (null != m_weaponTrail)
            {
                // Runs after Awake has cached the trail, so the trail is only started when
                // Base/Model/Trail held a WeaponTrail.
                m_weaponTrail.StartTrail(0.2f, 0.1f);
            }
            else
            {
                XLog.Log.Error("null == m_weaponTrail");
            }
        }
        
        //帧更新过程
        void Update ()
        {
            if (null != m_weaponTrail)
            {
                // Each frame the trail is advanced with the current game time, Itterate first and
                // then UpdateTrail with the frame's delta.
                m_weaponTrail.Itterate(Time.time);
                m_weaponTrail.UpdateTrail(Time.time, Time.deltaTime);
            }
        }
        #endregion

        #region 动画
        

        public void PlayAnim(EnumAnimType eAnimType, bool bLoop)
        {
        }

        /// <summary>
        /// Only re-enables the collider; it does not restore the alpha that FadeOut tweened.
        /// </summary>
        public void FadeIn()
        {
            if (null != m_circleCollider)
            {
                m_circleCollider.enabled = true;
            }
        }
        public void FadeOut()
        {
            if (null != m_circleCollider)
            {
                m_circleCollider.enabled = false;
            }
            // Starts UIManager alpha tweens on the sprite and the HP bar, passing 0.3 and 0. The
            // name label is not tweened.
            UIManager.singleton.BeginTweenAlpha(m_xuiSprite.CachedGameObject, 0.3f, 0);
            UIManager.singleton.BeginTweenAlpha(m_xuiProgressHp.CachedGameObject, 0.3f, 0);
        }

        #endregion
        //飞行震动指示
        public bool IsPlayCrashAnim = false;

        #region 数据
        //widgets
        private IXUISprite m_xuiSprite = null; //飞机模型头部
        private IXUIProgress m_xuiProgressHp = null; //飞机血条
        private IXUILabel m_xuiLabelName = null; //飞机名字
        //Cache
        private GameObject m_gameObjectCached = null; //飞机
        private Transform m_transformCached = null; //飞机朝向
        private CircleCollider2D m_circleCollider = null;
        private Transform m_transformRaidCached = null; //激光束
        private WeaponTrail m_weaponTrail = null;
        /// <summary>
        /// The logic-side plane, set from outside through PlaneBase. OnTriggerEnter2D reads its Id,
        /// HP, crash state and impulse state.
        /// </summary>
        private PlaneBase m_plane = null;
        private bool m_bShake = false;
        #endregion
        
        //碰撞扣血
        void OnTriggerEnter2D(Collider2D other)
        {
            // Contacts are ignored when the other collider has no PlaneBehaviour, or when either
            // plane is missing or already crashed.
            PlaneBehaviour other_plane_bvr = other.GetComponent<PlaneBehaviour>();
            if (null == other_plane_bvr)
                return;
            PlaneBase another_plane = other_plane_bvr.PlaneBase;
            if (null == another_plane || another_plane.IsCrash)
                return;
            if (null == m_plane || m_plane.IsCrash)
                return;
            // Both planes get this message; only the one with the lower id applies the damage to
            // both, so each loses HP once per contact.
            if (m_plane.Id > another_plane.Id)
                return;
            //硬直不扣血
            // The base hit is 25 HP scaled by nRatio percent. With the default of 100 that is 25;
            // two planes that both have Role false use 50 and take 12 each, because integer
            // division truncates 12.5.
            int nRatio = 100;
            // IsInImpulse shields only this plane; the other plane is checked on its own further
            // down.
            if (!m_plane.IsInImpulse)
            {
                // When this plane has Role set, the ratio comes from the other plane's
                // DamageRatio, read through a PlaneAI cast. For example, a DamageRatio of 200
                // takes 25 * 200 / 100 = 50 HP. If only the other plane has Role set, this plane
                // keeps the default and loses 25.
                if (m_plane.Role)
                    nRatio = (another_plane as PlaneAI).DamageRatio;
                else if (!m_plane.Role && !another_plane.Role)
                    nRatio = 50;

                m_plane.Hp -= 25 * nRatio / 100;
            }

            // The other plane's damage starts again from the default ratio.
            nRatio = 100;
            // Mirrors the block above with the two planes swapped: when the other plane has Role
            // set, its ratio comes from this plane's DamageRatio.
            if (!another_plane.IsInImpulse)
            {
                if (another_plane.Role)
                    nRatio = (m_plane as PlaneAI).DamageRatio;
                else if (!m_plane.Role && !another_plane.Role)
                    nRatio = 50;

                another_plane.Hp -= 25 * nRatio / 100;
            }
        }




    }
}
