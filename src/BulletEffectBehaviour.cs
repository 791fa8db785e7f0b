/*
 * Keeps a hit effect visible for m_fLifeTime seconds after each activation and then deactivates
 * it. BulletEffectController reuses inactive instances, and OnEnable restarts the timer each time
 * one is reactivated.
 */
using UnityEngine;

/// <summary>
/// 子弹效果脚本
/// </summary>
public class BulletEffectBehaviour:UnityEngine.MonoBehaviour
{
    public float m_fLifeTime = 0.2f;    //存活时间（销毁的时间）
    public float m_fDistance = 10000;   //飞行距离
    private UnityEngine.Vector3 m_vec3Direction = UnityEngine.Vector3.up;
    private float m_fSpawnTime = 0.0f;  //实例化出来的时间
    private UnityEngine.Transform m_transformCached = null;
    private GameObject m_gameObjectCached = null;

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
    public UnityEngine.Vector3 Direction
    {
        set
        {
            m_vec3Direction = value.normalized;
        }
        get
        {
            return m_vec3Direction;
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
        // Deactivating instead of destroying is what lets BulletEffectController reuse the
        // instance; with the default 0.2, an effect activated at t = 5.0 hides on the first frame
        // at or after t = 5.2.
        if (Time.time - m_fSpawnTime >= m_fLifeTime)
        {
            //超出存活时间直接被stop，并不显示
            gameObject.SetActive(false);
        }
    }
}
