// Stand-in for UnityEngine AudioSource and AudioClip: no sound is made; a source reports playing for its clip's length in game time.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        private bool m_isStarted;
        private float m_startTime;

        /// <summary>
        /// True from Play until the clip's length has passed (always, when looping); a null clip never plays.
        /// </summary>
        public bool isPlaying
        {
            get { return m_isStarted && clip != null && (loop || Time.time - m_startTime < clip.length); }
        }

        public void Play()
        {
            m_isStarted = true;
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_isStarted = false;
        }
    }
}
