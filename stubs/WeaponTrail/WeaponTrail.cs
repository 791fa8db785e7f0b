// Stand-in for the trail renderer (WeaponTrail): keeps the trail's points, length in time and colour; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    struct TrailPoint
    {
        public Vector3 position;
        public float time;
    }

    readonly List<TrailPoint> m_points = new List<TrailPoint>();
    // How long a point stays in the trail; it moves towards m_targetTime at m_tweenSpeed.
    float m_trailTime;
    float m_targetTime;
    float m_tweenSpeed;
    Color m_color = Color.white;

    public Color TrailColor { get { return m_color; } }
    public int PointCount { get { return m_points.Count; } }

    // The trail grows (or shrinks) to timeToTweenTo seconds long over fadeOutTime seconds.
    public void StartTrail(float timeToTweenTo, float fadeOutTime)
    {
        m_targetTime = Mathf.Max(0f, timeToTweenTo);
        if (fadeOutTime <= 0f)
        {
            m_trailTime = m_targetTime;
            m_tweenSpeed = 0f;
        }
        else
        {
            m_tweenSpeed = Mathf.Abs(m_targetTime - m_trailTime) / fadeOutTime;
        }
    }

    // Adds the object's current world position as a trail point made at the given time.
    public void Itterate(float itterateTime)
    {
        TrailPoint p;
        p.position = transform.position;
        p.time = itterateTime;
        m_points.Add(p);
    }

    // Advances the length tween and drops the points older than the trail's length.
    public void UpdateTrail(float currentTime, float deltaTime)
    {
        if (m_trailTime != m_targetTime)
        {
            float step = m_tweenSpeed * deltaTime;
            if (Mathf.Abs(m_targetTime - m_trailTime) <= step) m_trailTime = m_targetTime;
            else m_trailTime += m_targetTime > m_trailTime ? step : -step;
        }
        float length = m_trailTime;
        m_points.RemoveAll(p => currentTime - p.time > length);
    }

    public void SetTrailColor(Color color)
    {
        m_color = color;
    }
}
