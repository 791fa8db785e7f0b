/*
 * Plays background music, named one-shot sounds and a looping warning sound on three AudioSources
 * that Init adds to one game object kept across level loads. Every play call resolves its name
 * through GetClip, which loads from Resources under Sound/ once and caches the result. The mute
 * flag lives in UserOptions, and ApplyMute copies it onto all three sources. Init must run before
 * any play or stop call, since those use the sources it creates.
 */
using System.Collections.Generic;
using Common;
using Config;
using UnityEngine;
using Utility.Export;

namespace norleTia.Audio
{
    /// <summary>
    /// Background music, one-shot sounds by name and the warning loop, each on its own source of one
    /// object kept across loads. Sounds are the clips under Resources/Sound, found by name.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private const string SoundPath = "Sound/";
        private AudioSource m_musicAudio = null;
        private AudioSource m_soundAudio = null;
        private AudioSource m_warnMusicAudio = null;
        private Dictionary<string, AudioClip> m_dicClip = new Dictionary<string, AudioClip>();
        private IXLog m_log = XLog.GetLog<AudioManager>();

        public AudioSource WarnMusicAudio
        {
            get { return m_warnMusicAudio; }
        }

        /// <summary>
        /// Mutes every source; the value lives in the user options, so it is saved with them.
        /// </summary>
        public bool IsMuted
        {
            get { return UserOptions.Singleton.MuteSound; }
            set
            {
                // Stored before ApplyMute runs, because ApplyMute reads the flag back from
                // UserOptions rather than taking the new value.
                UserOptions.Singleton.MuteSound = value;
                ApplyMute();
            }
        }

        public void Init()
        {
            GameObject objAudio = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(objAudio);
            m_musicAudio = objAudio.AddComponent<AudioSource>();
            m_musicAudio.loop = true;
            m_soundAudio = objAudio.AddComponent<AudioSource>();
            m_warnMusicAudio = objAudio.AddComponent<AudioSource>();
            m_warnMusicAudio.loop = true;
            // Applies a flag set before Init, which ApplyMute skipped while the sources were still
            // null.
            ApplyMute();
        }

        public void PlayMusic(string strName)
        {
            AudioClip clip = GetClip(strName);
            if (null == clip)
            {
                return;
            }
            m_musicAudio.clip = clip;
            m_musicAudio.Play();
        }

        public void Play(string strName)
        {
            AudioClip clip = GetClip(strName);
            if (null != clip)
            {
                // PlayOneShot lets short sounds overlap on this one source without replacing the
                // music or the warning clip.
                m_soundAudio.PlayOneShot(clip);
            }
        }

        public void PlayWarn()
        {
            AudioClip clip = GetClip(ConfigManager.singleton.MyConfigData.Music_Warn);
            if (null == clip)
            {
                return;
            }
            m_warnMusicAudio.clip = clip;
            m_warnMusicAudio.Play();
        }

        public void StopWarn()
        {
            m_warnMusicAudio.Stop();
        }

        private void ApplyMute()
        {
            bool bMuted = UserOptions.Singleton.MuteSound;
            foreach (AudioSource source in new AudioSource[] { m_musicAudio, m_soundAudio, m_warnMusicAudio })
            {
                if (null != source)
                {
                    source.mute = bMuted;
                }
            }
        }

        private AudioClip GetClip(string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                m_log.Error("no sound name");
                return null;
            }
            AudioClip clip = null;
            // A name whose load fails is cached as null too, so it is loaded and logged only once
            // and later calls return null silently.
            if (!m_dicClip.TryGetValue(strName, out clip))
            {
                // For example, the name "boom" loads the asset at Sound/boom under a Resources
                // folder.
                clip = Resources.Load(SoundPath + strName) as AudioClip;
                if (null == clip)
                {
                    m_log.Error("null == clip:" + strName);
                }
                m_dicClip[strName] = clip;
            }
            return clip;
        }
    }
}
