// Stand-in for Unity's AudioSource (UnityEngine): plays its clip in real (unscaled) time at its pitch, so
// isPlaying and time read back as in Unity: Play starts from time (restarts when already playing), the clip
// ends after its length unless it loops, Pause keeps the position, Stop rewinds; one-shots count as playing
// until they end. No sound is output.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        [NonSerialized] float m_Time, oneShotEnd, synced;
        [NonSerialized] bool playing;

        // a new clip stops what was playing
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (value == m_Clip) return;
                Sync();
                m_Clip = value;
                playing = false;
                m_Time = 0f;
            }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }

        public bool isPlaying { get { Sync(); return playing || Time.unscaledTime < oneShotEnd; } }

        public void Play()
        {
            Sync();
            if (playing) m_Time = 0f;
            playing = m_Clip != null && isActiveAndEnabled;
        }

        public void Stop()
        {
            playing = false;
            m_Time = 0f;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            Sync();
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && isActiveAndEnabled && pitch != 0f)
                oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + clip.length / Math.Abs(pitch));
        }

        internal override void EngineEnable(bool on)
        {
            if (!on) Stop();
        }

        void Sync()
        {
            float now = Time.unscaledTime, dt = now - synced;
            synced = now;
            if (!playing || dt <= 0f) return;
            m_Time += dt * Math.Abs(pitch);
            if (m_Time < m_Clip.length) return;
            if (loop && m_Clip.length > 0f) m_Time %= m_Clip.length;
            else
            {
                playing = false;
                m_Time = 0f;
            }
        }
    }
}
