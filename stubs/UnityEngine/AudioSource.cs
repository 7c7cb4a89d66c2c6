// Stand-in for the Unity engine's AudioSource: the settings and the playing state are kept; no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_IgnoreListenerPause;
        private bool playing;
        private float playStart;
        private int samples;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool ignoreListenerPause { get { return m_IgnoreListenerPause; } set { m_IgnoreListenerPause = value; } }
        public int timeSamples { get { return samples; } set { samples = value; } }

        // Playing from Play until Stop, or until the clip has run its length when not looping.
        public bool isPlaying
        {
            get
            {
                if (!playing || m_Clip == null)
                {
                    return false;
                }
                return m_Loop || Time.unscaledTime - playStart < m_Clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }

        // Nothing pauses a source here, so a source that is not playing is left as it is.
        public void UnPause()
        {
        }
    }
}
