/*
 * Moves a bullet each frame along its direction and returns it to BulletController's pool once its
 * remaining distance or its lifetime runs out. OnEnable restarts the lifetime clock, so each
 * reused bullet gets a full lifetime, and trigger contacts with planes are passed to
 * BulletController.ProcessBullet.
 */
using Client.Bullet;
using Client.Plane;
using UnityEngine;
/// <summary>
/// 子弹脚本
/// </summary>
public class BulletBehaviour:UnityEngine.MonoBehaviour
{
    public float m_fSpeed = 10.0f;  //飞行速度
    public float m_fLifeTime = 1.0f; //存活时间（销毁的时间）
    public float m_fDistance = 10000; //飞行距离

    UnityEngine.Vector3 m_vec2Direction = UnityEngine.Vector3.up;   //飞行方向
    float m_fSpawnTime = 0.0f;  //实例化出来的时间
    UnityEngine.Transform m_transformCached = null;
    GameObject m_gameObjectCached = null;
    uint m_planeId;
    public uint PlaneId { get => m_planeId; set => m_planeId = value; }
    int m_nDamage = 0;
    public int Damage { get => m_nDamage; set => m_nDamage = value; }

    public UnityEngine.Transform TransformCached
    {
        get
        {
            return m_transformCached;
        }
    }
    public UnityEngine.GameObject GameObjectCached
    {
        get
        {
            return m_gameObjectCached;
        }
    }
    public float Speed
    {
        set
        {
            m_fSpeed = value;
        }
        get
        {
            return m_fSpeed;
        }
    }
    public UnityEngine.Vector2 Direction
    {
        set
        {
            m_vec2Direction = value.normalized;
            // Before Awake the cached transform is null, so only the direction is stored and no
            // rotation is applied.
            if (null != m_transformCached)
            {
                // Vector2.Angle is unsigned, so the angle is negated for rightward directions to
                // rotate clockwise: (1,0) gives 90, then -90, which points the up axis to the
                // right.
                float fAngle = UnityEngine.Vector2.Angle(UnityEngine.Vector2.up, m_vec2Direction);
                if (m_vec2Direction.x > 0)
                {
                    fAngle = -fAngle;
                }
                m_transformCached.localEulerAngles = new UnityEngine.Vector3(0, 0, fAngle);
            }
        }
        get
        {
            return m_vec2Direction;
        }
    }
    public float Distance
    {
        set
        {
            m_fDistance = value;
        }
        get
        {
            return m_fDistance;
        }
    }

    void Awake()
    {
        m_transformCached = transform;
        m_gameObjectCached = gameObject;
    }

    void OnEnable()
    {
        m_fSpawnTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        float fMove = m_fSpeed * Time.deltaTime;
        // A step that would reach the remaining distance recycles the bullet instead of moving it,
        // so it never overshoots.
        if (fMove < m_fDistance)
        {
            m_transformCached.localPosition += m_vec2Direction * fMove;
            
            m_fDistance -= fMove;
        }
        else
        {
            BulletController.DeleteBullet(this);
        }
        // Both checks can fire in the same frame; DeleteBullet skips a bullet that is already
        // inactive, so it is pooled only once.
        if (Time.time - m_fSpawnTime >= m_fLifeTime)
        {
            //超出存活时间直接被stop，并不显示
            BulletController.DeleteBullet(this);
            
        }
    }

    //碰撞检测
    void OnTriggerEnter2D(Collider2D other)
    {
        // Objects without a PlaneBehaviour are ignored; owner, error and death checks happen in
        // ProcessBullet.
        PlaneBehaviour planeBehaviour = other.gameObject.GetComponent<PlaneBehaviour>();
        if(null == planeBehaviour)
        {
            return;
        }

        BulletController.ProcessBullet(this, planeBehaviour.PlaneBase);
    }
}
