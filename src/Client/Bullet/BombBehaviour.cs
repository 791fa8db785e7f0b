/*
 * Drives one dropped bomb. It falls straight down each frame, goes back to BombController's pool
 * once it passes below the bottom of the screen, and hands any plane it touches to
 * BombController.ProcessBomb. BombController sets PlaneId, Damage, position and Speed, activates
 * it, then calls EnableIdle so it starts slowly.
 */
using UnityEngine;
using System.Collections;

// 每一个子弹的行为
namespace Client.Bullet
{
    public class BombBehaviour : MonoBehaviour
    {
        public float                    m_fSpeed                    =    1.0f;
        private float                   m_fIdleSpeed                  = 1.0f;
        public float                    m_fLifeTime                 =   1.0f;
        public float                    m_fDistance                 =   10000.0f;
        private Vector3                 m_vec2Direction             = -Vector3.up;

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

        private  Transform          m_transformCached;
        private  GameObject         m_gameObjectCached;
        private  float              m_fSpawnTime                =   0.0f;

        public Transform            TransformCached             {    get { return m_transformCached;   }    }
        public GameObject           GameObjectCached            {    get { return m_gameObjectCached;   }   }

        public float                Speed                       { get { return m_fSpeed; } set { m_fSpeed = value; m_fIdleSpeed = value / 5.0f; } }

        public Vector2              Direction
        {
            get { return m_vec2Direction; }
            // Normalized on assignment; a zero vector stays zero.
            set { m_vec2Direction = value.normalized; }
        }

        void Awake()
        {
            // TransformCached and GameObjectCached stay null until this runs, and the pool reads
            // them right after creating or reusing an instance.
            m_transformCached   = transform;
            m_gameObjectCached  = gameObject;
        }

        void OnEnable()
        {
            // Pooled bombs are re-enabled rather than recreated, so the spawn time restarts on
            // each reuse.
            m_fSpawnTime        = Time.time;
        }

        public void EnableIdle()
        {
            StartCoroutine(SetIdle());
        }

        /// <summary>
        /// Halves the speed for half a second, then doubles it back: at Speed 1000 the bomb falls
        /// at 500 units/s for 0.5 s, then at 1000. Speed must be set before this starts, because a
        /// Speed assigned during the wait gets doubled at the end.
        /// </summary>
        public IEnumerator SetIdle()
        {
            Debug.Log(m_fSpeed);
            m_fSpeed /= 2;
            yield return new WaitForSeconds(0.5f);
            m_fSpeed *= 2;
            yield return null;
        }

        void Update()
        {
            // Falls along local -y at m_fSpeed units per second.
            float fMoveDistance = m_fSpeed * Time.deltaTime;
            Vector3 vec3Down = new Vector3(0f, -1f, 0.0f);
            m_transformCached.localPosition += vec3Down * fMoveDistance;

            // Below minus half the background dialog's screen length, the bomb has left the bottom
            // edge and is recycled; deactivation also stops further Update calls.
            if (m_transformCached.localPosition.y < -Client.UI.UICommon.DlgBase<Client.UI.DlgBackGround, DlgBackGroundBehaviour>.singleton.ScreenHalfLength)
            {
                BombController.DeleteBomb(this);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            Plane.PlaneBehaviour planeTrigger = other.gameObject.GetComponent<Plane.PlaneBehaviour>();

            if (null == planeTrigger)
            {
                return;
            }

            BombController.ProcessBomb(this, planeTrigger.PlaneBase);
        }
    }
}
