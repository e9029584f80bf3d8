// Stand-in for UnityEngine (Unity engine): AudioSource and AudioClip; nothing is heard, playing lasts the clip's length.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        double m_EndsAt = double.NegativeInfinity;

        public bool isPlaying => isActiveAndEnabled && (Time.realtimeAsDouble <= m_EndsAt || loop && !double.IsNegativeInfinity(m_EndsAt));

        public void Play() => m_EndsAt = Time.realtimeAsDouble + (clip == null ? 0f : clip.length);

        public void Stop() => m_EndsAt = double.NegativeInfinity;

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }

    public partial class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
