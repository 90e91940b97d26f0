// Stand-in for Unity's AudioSource and AudioClip: silent; they hold the state the game sets and reads.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 1f;
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>True after Play until Stop or Pause.</summary>
        public bool isPlaying => m_Playing;

        /// <summary>Stand-in extra: the clip last given to PlayOneShot, until Stop ends it.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; lastOneShot = null; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
