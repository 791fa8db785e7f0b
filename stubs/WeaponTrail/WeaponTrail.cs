// Stand-in for the trail renderer (WeaponTrail): takes the calls that start, grow and colour the trail; nothing is drawn, so nothing is kept.
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    // The trail grows (or shrinks) to timeToTweenTo seconds long over fadeOutTime seconds.
    public void StartTrail(float timeToTweenTo, float fadeOutTime)
    {
    }

    // Adds the object's current world position as a trail point made at the given time.
    public void Itterate(float itterateTime)
    {
    }

    // Advances the length tween and drops the points older than the trail's length.
    public void UpdateTrail(float currentTime, float deltaTime)
    {
    }

    public void SetTrailColor(Color color)
    {
    }
}
