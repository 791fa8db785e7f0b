/*
 * Drives an impulse beam that stays attached to the plane that fired it instead of travelling.
 * Each frame it looks up the attacker by PlaneId and follows its position and ShotDirection. It
 * hands itself to ImpulseController.DeleteBullet once its lifetime or distance budget runs out or
 * the attacker is gone, in error or dead. Planes it touches are passed to
 * ImpulseController.ProcessBullet.
 */
using UnityEngine;
using Common;

// 每一个子弹的行为
namespace Client.Bullet
{
    public class ImpulseBehaviour : MonoBehaviour
    {
        public float                    m_fSpeed                    =    10.0f;
        private float                   m_fLifeTime                 =   1.0f;
        public float                    m_fDistance                 =   10000.0f;
        private  Vector3                m_vec2Direction             = -Vector3.up;

        // 这个子弹是被谁发射的
        public  uint                PlaneId
        {
            get;set;
        }

        // 子弹造成的攻击力
        public int Damage
        {
            get;set;
        }

        // 攻击的开始位置
        public Vector2 PosStart
        {
            get;set;
        }

        private  Transform          m_transformCached;
        private  GameObject         m_gameObjectCached;
        private  float              m_fSpawnTime                =   0.0f;

        public Transform            TransformCached             {    get { return m_transformCached;   }    }
        public GameObject           GameObjectCached            {    get { return m_gameObjectCached;   }   }

        public float                LifeTime                    {    get { return m_fLifeTime; }     set { m_fLifeTime = value; }    }
        public float                Speed                       {    get { return m_fSpeed; }        set { m_fSpeed = value; }       }
        public float                Distance                    {    get { return m_fDistance; }     set { m_fDistance = value; }    }
        public Vector2              Direction
        {
            get { return m_vec2Direction; }
            set { m_vec2Direction = value.normalized; }
        }

        void Awake()
        {
            m_transformCached   = transform;
            m_gameObjectCached  = gameObject;
        }

        void OnEnable()
        {
            // Only the spawn time resets on enable; Distance keeps whatever budget was left unless
            // the spawner sets it again.
            m_fSpawnTime        = Time.time;
        }

        void Update()
        {
            // 设置子弹的移动
            Plane.PlaneBase planeAttack = Singleton<Plane.PlaneManager>.singleton.GetPlane(PlaneId);

            // 目前射击距离
            float fMoveDistance = m_fSpeed * Time.deltaTime;
            // Distance is a budget spent at Speed per second even though the beam does not move:
            // at Speed 10, a Distance of 300 lasts 30 s, though the default 1 s LifeTime ends it
            // first.
            m_fDistance -= fMoveDistance;

            if (Time.time - m_fSpawnTime > m_fLifeTime || planeAttack == null || planeAttack.IsError || planeAttack.IsDead || m_fDistance < 0.0f)
            {
                ImpulseController.DeleteBullet(this);
            }
            else
            {
                // 设置角度
                float angle = Vector2.Angle(Vector2.up, planeAttack.ShotDirection);

                if (planeAttack.ShotDirection.x > 0.0f)
                {
                    angle = -angle;
                }

                m_transformCached.localEulerAngles = new Vector3(0.0f, 0.0f, angle);

                // 设置显示位置
                m_transformCached.localPosition = planeAttack.Pos;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Plane.PlaneBehaviour planeTrigger = other.gameObject.GetComponent<Plane.PlaneBehaviour>();

            // Only colliders that carry a PlaneBehaviour count as hits.
            if (null == planeTrigger)
            {
                return;
            }

            ImpulseController.ProcessBullet(this, planeTrigger.PlaneBase);
        }
    }
}
