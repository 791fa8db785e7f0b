/*
 * Moves one missile each frame, homing on TargetPlaneId where allowed, and turns trigger contacts
 * with planes into MissileController.ProcessBullet calls. Each frame, Speed times deltaTime is
 * subtracted from Distance, and the missile goes back to the pool once Distance drops below zero.
 * Homing applies only while the target stays within 15 degrees of the launch direction, measured
 * from PosStart.
 */
using UnityEngine;
using Client.Plane;

namespace Client.Bullet
{
    public class MissileBehaviour : MonoBehaviour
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
            float fDistanceThisUpdate = m_fSpeed * Time.deltaTime;
            m_fDistance -= fDistanceThisUpdate;
            if(m_fDistance < 0f)
            {
                MissileController.DeleteBullet(this);
            }
            Vector3 vec2Direction = m_vec2Direction;
            float nRotation = 0f;
            // A missile for which FindTargetPlane found nothing carries id 0.
            PlaneBase planeTarget = global::Common.Singleton<PlaneManager>.singleton.GetPlane(TargetPlaneId);
            if (planeTarget != null && !planeTarget.IsError && !planeTarget.IsDead)
            {
                // The cone test uses the line from the launch point PosStart, not from the current
                // position. A target that drifts more than 15 degrees off the original heading is
                // dropped and the missile flies along Direction. A target inside the cone is
                // chased from the current Pos.
                Vector2 vec2Dir = planeTarget.Pos - PosStart;
                nRotation = Vector2.Angle(m_vec2Direction, vec2Dir);
                if (nRotation < 15f)
                {
                    vec2Direction = planeTarget.Pos - Pos;
                }
            }
            // Normalizing keeps the step length equal to fDistanceThisUpdate, whether the heading
            // came from Direction or from the target offset.
            m_transformCached.localPosition = m_transformCached.localPosition
                + vec2Direction.normalized * fDistanceThisUpdate;
            // The sprite orientation follows the laser's rule: the unsigned angle from up, negated
            // when the heading points right.
            nRotation = Vector2.Angle(Vector2.up, vec2Direction);
            if (vec2Direction.x > 0f)
            {
                nRotation = -nRotation;
            }
            m_transformCached.localEulerAngles = new Vector3(0f, 0f, nRotation);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            PlaneBehaviour planeBehaviour = other.gameObject.GetComponent<PlaneBehaviour>();
            if (null == planeBehaviour)
            {
                return;
            }
            MissileController.ProcessBullet(this, planeBehaviour.PlaneBase);
        }

        #region 成员
        public float m_fSpeed = 10f;
        public float m_fLifeTime = 1f;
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
        public Vector2 Pos
        {
            get
            {
                return new Vector2(m_transformCached.localPosition.x, m_transformCached.localPosition.y);
            }
        }
        public uint TargetPlaneId { get; set; }
        #endregion
    }
}
