/*
 * Shakes the GameObject's transform for a short burst after DoShake. DoShake records the current
 * pose and copies the public tuning values into the working fields. Update then jitters position
 * and rotation around that pose each frame while the intensity, reduced by the decay every frame,
 * stays above zero.
 */
using System;
using UnityEngine;

namespace Effect
{
    public class CameraShake : MonoBehaviour
    {
        //震动相关参数
        public float shake_decay_debug = 0.003f;
        public float shake_intensity_debug = .05f;
        private float shake_decay = 0.003f;
        private float shake_intensity = .05f;

        private Vector3 originPosition;
        private Quaternion originRotation;
        private bool isShake = false;

        void Update()
        {
            // Used ONLY for shaking the camera.
            if (isShake)
            {
                if (shake_intensity > 0)
                {
                    transform.position = originPosition + UnityEngine.Random.insideUnitSphere * shake_intensity;
                    transform.rotation = new Quaternion(
                        originRotation.x + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.y + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.z + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f,
                        originRotation.w + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * .2f);
                    // With the defaults 0.05 and 0.003 the shake runs about 17 frames: 0.05 - 16 ×
                    // 0.003 = 0.002 is still positive, and the next step goes below zero.
                    shake_intensity -= shake_decay;
                }
            }
        }

        public void DoShake()
        {
            isShake = true;
            originPosition = transform.position;
            originRotation = transform.rotation;
            shake_decay = shake_decay_debug;
            shake_intensity = shake_intensity_debug;
        }
    }
}
