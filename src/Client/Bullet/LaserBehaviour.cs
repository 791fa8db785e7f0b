/*
 * Drives the short-lived visual of one laser shot. Awake caches the transform, the game object and
 * the child named Model. The Direction setter turns the object to face its heading, and the
 * Distance setter stretches Model to the beam length. Each Update advances the object and shrinks
 * Distance, then hands it to LaserController.DeleteBullet when the step would reach the remaining
 * distance or when LifeTime has passed since it was enabled.
 */
using UnityEngine;
using Client.Plane;
using Client.GameMain;
using Client.UI.UICommon;

namespace Client.Bullet
{
    public class LaserBehaviour : MonoBehaviour
    {
        private void Awake()
        {
            m_transformCached = transform;
            m_gameObjectCached = gameObject;
            m_transformModel = transform.FindChild("Model");
            if (null == m_transformModel)
            {
                m_log.Error("null == m_transformModel");
            }
        }

        private void OnEnable()
        {
            // OnEnable runs again each time the pool reactivates this object, so the lifetime
            // clock restarts on every reuse.
            m_fSpawnTime = Time.time;
        }

        void Update()
        {
            float fDistanceThisUpdate = m_fSpeed * Time.deltaTime;
            // Example: Speed 10 and deltaTime 0.02 give a step of 0.2. Writing through Distance
            // also rescales the model every frame.
            if (fDistanceThisUpdate < m_fDistance)
            {
                m_transformCached.localPosition = m_transformCached.localPosition
                    + m_vec3Direction * fDistanceThisUpdate;
                Distance -= fDistanceThisUpdate;
            }
            else
            {
                LaserController.DeleteBullet(this);
                // Returning here keeps the lifetime check below from deleting, and pooling, the
                // same object a second time.
                return;
            }
            if (Time.time - m_fSpawnTime >= m_fLifeTime)
            {
                LaserController.DeleteBullet(this);
            }
        }

        #region 成员
        float m_fSpeed = 10f;
        float m_fLifeTime = 0.1f;
        float m_fDistance = 10000f;
        Vector3 m_vec3Direction = Vector3.up;
        float m_fSpawnTime = 0f;
        Transform m_transformCached = null;
        Transform m_transformModel = null;
        IXUIPicture m_xuiPicture = null;
        GameObject m_gameObjectCached = null;
        Utility.Export.IXLog m_log = XLog.GetLog<LaserBehaviour>();

        public Transform TransformCached
        {
            get { return m_transformCached; }
        }
        public GameObject GameObjectCached
        {
            get { return m_gameObjectCached; }
        }

        public float Speed
        {
            get { return m_fSpeed; }
            set { m_fSpeed = value; }
        }
        public Vector2 Direction
        {
            get { return m_vec3Direction; }
            set
            { 
                m_vec3Direction = value.normalized;
                if (null != m_transformCached)
                {
                    // Vector2.Angle is unsigned (0 to 180), so the angle is negated when the
                    // heading points right. Direction (1,0) gives 90, which becomes -90 and turns
                    // the up axis to the right.
                    float rotation = Vector2.Angle(Vector2.up, m_vec3Direction);
                    if(m_vec3Direction.x > 0f)
                    {
                        rotation = -rotation;
                    }
                    m_transformCached.eulerAngles = new Vector3(0f, 0f, rotation);
                }
            }
        }
        public float Distance
        {
            get { return m_fDistance; }
            set 
            { 
                m_fDistance = value;
                if(null != m_transformModel)
                {
                    // Width stays 24 while height is five times the distance; for example, 300
                    // gives 1500.
                    m_transformModel.localScale = new Vector3(24f, m_fDistance * 5f, 1f);
                    if (null != m_xuiPicture)
                    {
                        // The UV rect changes only when a picture is present. For example,
                        // distance 300 gives (300 + 24) / 48 = 6 in integer math, so the height is
                        // 6.5.
                        m_xuiPicture.uvRect = new Rect(0f, 0.5f, 1f, (((int)m_fDistance+24) / 48) + 0.5f);
                    }
                }
            }
        }
        #endregion
    }
}
