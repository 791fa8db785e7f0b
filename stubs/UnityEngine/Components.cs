// Part of the stand-in for the Unity engine: the Camera and AudioSource components.
using System;

namespace UnityEngine
{
    // An orthographic camera; the view follows the camera transform's world position and rotation.
    public class Camera : Behaviour
    {
        // Half the height of the view, in world units.
        public float orthographicSize { get; set; } = 5f;

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.s_cameras)
                {
                    if (c.IsActiveAndEnabled && c.m_gameObject.m_inScene && c.m_gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = orthographicSize * 2f;
            float w = h * aspect;
            return new Vector3(local.x / w + 0.5f, local.y / h + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = orthographicSize * 2f;
            float w = h * aspect;
            Vector3 local = new Vector3((position.x - 0.5f) * w, (position.y - 0.5f) * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Math.Max(1, Screen.width), position.y / Math.Max(1, Screen.height), position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }
    }

    // Keeps the play state of a sound in unscaled time: a clip plays for its length, or until
    // stopped when it loops. Nothing is heard.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool m_playing;
        [NonSerialized] double m_playStart;
        [NonSerialized] double m_oneShotsEnd;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        // True while the clip started by Play runs (always while looping) or a one-shot sounds.
        public bool isPlaying
        {
            get
            {
                double now = Time.UnscaledTimeExact;
                if (m_playing && (object)clip != null && (loop || now - m_playStart < clip.length)) return true;
                return now < m_oneShotsEnd;
            }
        }

        public void Play()
        {
            if (!IsActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_playing = (object)clip != null;
            m_playStart = Time.UnscaledTimeExact;
        }

        // Stops the clip and any one-shots.
        public void Stop()
        {
            m_playing = false;
            m_oneShotsEnd = 0.0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if ((object)clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!IsActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_oneShotsEnd = Math.Max(m_oneShotsEnd, Time.UnscaledTimeExact + clip.length);
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }
    }
}
