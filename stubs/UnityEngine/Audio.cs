// Stand-in for UnityEngine (audio): sources and the listener hold their settings; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool ignoreListenerVolume;
        public float pitch = 1f;
        private float volumeField = 1f;
        private bool playing;

        // Host-only (not Unity API): the last clip given to PlayOneShot.
        [System.NonSerialized] public AudioClip lastOneShot;

        public float volume
        {
            get { return volumeField; }
            set { volumeField = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playing && clip != null; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }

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
