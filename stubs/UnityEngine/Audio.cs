// Stand-in for UnityEngine.AudioSource and AudioClip: nothing is heard; a source plays for its clip's
// length in unscaled game time (Time.unscaledTime, as Unity's audio ignores timeScale), or until
// stopped when it loops; a blank clip lasts 1 s.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// Seconds; clips here are blank and last a fixed second.
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private float m_MaxDistance = 500f;
        private bool m_Playing;
        private float m_Start, m_Length, m_OneShotEnd;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_OutputAudioMixerGroup; set => m_OutputAudioMixerGroup = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public float maxDistance { get => m_MaxDistance; set => m_MaxDistance = value; }

        /// A looping source plays until stopped; turned off, it ends with the current round of the clip.
        public bool loop
        {
            get => m_Loop;
            set
            {
                if (m_Loop && !value && m_Playing && m_Length > 0f)
                    m_Start += Mathf.Floor((Time.unscaledTime - m_Start) / m_Length) * m_Length;
                m_Loop = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                var now = Time.unscaledTime;
                return m_Playing && (m_Loop || now < m_Start + m_Length) || now < m_OneShotEnd;
            }
        }

        /// Plays the clip from its start (nothing without a clip).
        public void Play()
        {
            m_Playing = m_Clip != null;
            if (!m_Playing) return;
            m_Start = Time.unscaledTime;
            m_Length = m_Clip.length;
        }

        /// Plays a clip once beside what the source plays.
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            m_OneShotEnd = Mathf.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = 0f;
        }
    }
}
