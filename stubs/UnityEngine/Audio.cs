// Stand-in for UnityEngine (audio): sources and the listener hold their settings; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool ignoreListenerVolume;
        public float pitch = 1f;
        private float volumeField = 1f;

        public float volume
        {
            get { return volumeField; }
            set { volumeField = Mathf.Clamp01(value); }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        /// <summary>
        /// Creates no object here; Unity spawns a temporary audio GameObject.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
