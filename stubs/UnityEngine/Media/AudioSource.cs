// Stand-in for Unity's UnityEngine.AudioSource: plays nothing aloud, but keeps the clip, volume and the like and
// reports isPlaying until the clip's length has passed in game time (Time.time).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_playStart;
        bool m_playing;
        bool m_paused;
        float m_pausedTime;
        float m_oneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        /// <summary>
        /// playOnAwake is only stored; this class never starts the clip when its object awakes or
        /// is enabled, as Unity does.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }

        // Seconds of game time one second of the clip takes at this pitch.
        float Rate { get { return Mathf.Abs(pitch); } }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                bool clipPlaying = m_playing && !m_paused && clip != null
                    && (loop || Time.time <= m_playStart + clip.length / Rate);
                return clipPlaying || Time.time <= m_oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                if (!m_playing || clip == null)
                {
                    return 0f;
                }
                float t = m_paused ? m_pausedTime : (Time.time - m_playStart) * Rate;
                if (loop && clip.length > 0f)
                {
                    t %= clip.length;
                }
                return Mathf.Min(t, clip.length);
            }
            set
            {
                if (m_paused)
                {
                    m_pausedTime = value;
                }
                else
                {
                    m_playStart = Time.time - value / Rate;
                }
            }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { if (clip != null) time = (float)value / clip.frequency; }
        }

        public void Play()
        {
            m_playing = true;
            m_paused = false;
            m_playStart = Time.time;
        }

        public void Play(ulong delay)
        {
            // delay is ignored, unlike Unity, where it delays the start by that many samples at
            // 44.1 kHz.
            Play();
        }

        public void PlayDelayed(float delay)
        {
            Play();
            m_playStart = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            m_oneShotEnd = Mathf.Max(m_oneShotEnd, Time.time + clip.length / Rate);
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_oneShotEnd = -1f;
        }

        public void Pause()
        {
            if (m_playing && !m_paused)
            {
                m_pausedTime = time;
                m_paused = true;
            }
        }

        public void UnPause()
        {
            if (m_paused)
            {
                m_paused = false;
                m_playStart = Time.time - m_pausedTime / Rate;
            }
        }
    }
}
