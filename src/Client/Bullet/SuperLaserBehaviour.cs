/*
 * Draws and times one super-laser beam that stays attached to the plane that fired it. Awake
 * caches the transform, the BoxCollider2D and the sprite on the "Model" child, and
 * SuperLaserController uses these to set the beam up and to pool it. Each frame Update keeps the
 * beam at the owner's shot start position and turns it along the owner's shot direction. Once the
 * lifetime runs out or the owner is gone, in error or dead, Update hands the beam back to the
 * controller. Trigger contacts with planes go to SuperLaserController.ProcessBullet.
 */
using UnityEngine;
using Client;
using Client.Plane;
using Client.UI.UICommon;
using Client.GameMain;

namespace Client.Bullet
{
    public class SuperLaserBehaviour : MonoBehaviour
    {
        private uint planeId;
        public uint PlaneId
        {
            get { return planeId; }
            set { this.planeId = value; }
        }
        private int damage;
        public int Damage
        {
            get { return damage; }
            set { this.damage = value; }
        }

        private Transform m_transformCached = null;
        public Transform TransformCached { get { return m_transformCached; } }

        private GameObject m_gameObjectCached = null;
        public GameObject GameObjectCached { get { return m_gameObjectCached; } }

        // 移动速度
        public float m_fSpeed = 10f;

        // 生存时间
        private float m_fLifeTime = 1.0f;
        public float LifeTime { get { return m_fLifeTime; } set { this.m_fLifeTime = value; } }

        // 飞行最大距离
        public float m_fDistance = 10000.0f;
        public float Distance
        {
            get { return m_fDistance; }
            set
            {
                m_fDistance = value;
                if (null != m_xuiSprite)
                {
                    Vector3 scale = m_xuiSprite.CachedTransform.localScale;
                    scale.y = m_fDistance;
                    m_xuiSprite.CachedTransform.localScale = scale;
                }

                if (null != m_boxCollider) // 修改BoxCollider2D
                {
                    Vector2 size = m_boxCollider.size;
                    size.y = m_fDistance;
                    m_boxCollider.size = size;

                    // The offset is half the length so the box starts at the transform origin and
                    // reaches out along local up; for Distance 800 the size is 800 and the offset
                    // is (0, 400), so the box covers local y from 0 to 800.
                    m_boxCollider.offset = new Vector2(0f, m_fDistance * 0.5f);
                }
            }
        }

        /// <summary>
        /// The setter normalizes the value. ProcessBullet reads Direction for the hit effect, but
        /// Update turns the beam from the owner's ShotDirection and does not use this field.
        /// </summary>
        private Vector3 m_vec2Direction = -Vector3.up;
        public Vector2 Direction { get { return m_vec2Direction; } set { m_vec2Direction = value.normalized; } }

        private float m_fSpawnTime = 0.0f;
        private BoxCollider2D m_boxCollider = null;
        private IXUISprite m_xuiSprite = null;
        public Vector2 Pos { get { return new Vector2(m_transformCached.localPosition.x, m_transformCached.localPosition.y); } }

        void Awake()
        {
            // 获取 BoxCollider2D
            m_transformCached = this.transform;
            m_gameObjectCached = this.gameObject;
            m_boxCollider =  m_transformCached.GetComponent<BoxCollider2D>();
            if (null == m_boxCollider)
            {
                XLog.Log.Error("null == m_boxCollider");
            }

            // 获取 IXUISprite
            Transform modelChild = m_transformCached.FindChild("Model");
            if (null != modelChild)
            {
                m_xuiSprite = modelChild.GetComponent("XUISprite") as IXUISprite;
            }
            if (null == m_xuiSprite)
            {
                XLog.Log.Error("null == m_xuiSprite");
            }
        }

        void OnEnable()
        {
            // OnEnable runs on every activation, so a beam taken from the pool starts a fresh
            // lifetime.
            m_fSpawnTime = Time.time;
        }

        void Update()
        {
            PlaneBase plane = PlaneManager.singleton.GetPlane(this.PlaneId);
            // Any one of these ends the beam: it has lived longer than LifeTime, or its owner
            // can't be found, is in error or is dead.
            if (Time.time - m_fSpawnTime > m_fLifeTime || plane == null || plane.IsError || plane.IsDead)
            {
                SuperLaserController.DeleteBullet(this);
            }
            else
            {
                // Vector2.Angle returns an unsigned angle from 0 to 180. Negating it when x is
                // positive turns it into a signed z rotation. For a direction of (1, 0) the angle
                // is 90 and becomes -90, which turns local up onto (1, 0).
                float angle = Vector2.Angle(Vector2.up, plane.ShotDirection);
                if (plane.ShotDirection.x > 0)
                {
                    angle = -angle;
                }
                m_transformCached.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
                m_transformCached.localPosition = plane.ShotStartPos;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Colliders without a PlaneBehaviour are ignored, so only planes take damage.
            var planeBehaviour = other.gameObject.GetComponent<PlaneBehaviour>();
            if(null == planeBehaviour) return;

            SuperLaserController.ProcessBullet(this, planeBehaviour.PlaneBase);
        }
    }
}
