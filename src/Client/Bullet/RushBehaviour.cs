/*
 * Keeps a rush effect attached to its owning plane. Each Update looks up the owner by PlaneId,
 * copies its position and turns the object toward the plane's ShotDirection. The object is pooled
 * through RushController.DeleteBullet once LifeTime has passed since enabling, or when the owner
 * is missing, IsError or dead, or is neither IsStar nor IsDive. Speed, Distance and Direction do
 * not move it.
 */
using Client.Plane;
using UnityEngine;

namespace Client.Bullet
{
    public class RushBehaviour : MonoBehaviour
    {
        public uint PlaneId { get; set; }
        public int Damage { get; set; }
        public Vector2 PosStart { get; set; }

        private void Awake()
        {
            m_transformCached = transform;
            m_gameObjectCached = gameObject;
        }

        private void OnEnable()
        {
            m_fSpawnTime = Time.time;
        }

        void Update()
        {
            PlaneBase plane = global::Common.Singleton<PlaneManager>.singleton.GetPlane(PlaneId);

            float fDistanceThisUpdate = m_fSpeed * Time.deltaTime;
            m_fDistance -= fDistanceThisUpdate;
            // With LifeTime 1, removal happens on the first frame more than 1 s after OnEnable.
            if (Time.time - m_fSpawnTime > m_fLifeTime 
                || plane == null || plane.IsError || plane.IsDead
                || (!plane.IsStar && !plane.IsDive))
            {
                RushController.DeleteBullet(this);
                // Ending the rush for any of these reasons also clears the owner's IsStar flag.
                if (plane != null && plane.IsStar)
                    plane.IsStar = false;
            }
            else
            {
                // The angle from up is unsigned and is negated for a rightward ShotDirection, so
                // the sprite faces where the plane shoots.
                float nRotation = Vector2.Angle(Vector2.up, plane.ShotDirection);
                if (plane.ShotDirection.x > 0f)
                {
                    nRotation = -nRotation;
                }
                m_transformCached.localEulerAngles = new Vector3(0f, 0f, nRotation);
                m_transformCached.localPosition = plane.Pos;
            }
        }

        #region 成员
        public float m_fSpeed = 10f;
        float m_fLifeTime = 1f;
        public float m_fDistance = 10000f;
        Vector3 m_vec2Direction = -Vector3.up;
        float m_fSpawnTime = 0f;
        Transform m_transformCached;

        public Transform TransformCached
        {
            get { return m_transformCached; }
        }
        GameObject m_gameObjectCached;
        public GameObject GameObjectCached
        {
            get { return m_gameObjectCached; }
        }

        public float LifeTime
        {
            get { return m_fLifeTime; }
            set { m_fLifeTime = value; }
        }
        public float Speed
        {
            get { return m_fSpeed; }
            set { m_fSpeed = value; }
        }
        public float Distance
        {
            get { return m_fDistance; }
            set { m_fDistance = value; }
        }
        public Vector2 Direction
        {
            get { return m_vec2Direction; }
            set { m_vec2Direction = value.normalized; }
        }
        #endregion
    }
}
