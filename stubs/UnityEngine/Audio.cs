// Stand-in of the Unity engine: sound as clip lengths; each sound started is logged by name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float pitch = 1, volume = 1;
        float started = -1;

        public bool isPlaying => started >= 0 && clip != null && (loop || (Time.time - started) * pitch < clip.length);
        public void Play()
        {
            if (clip == null) return;
            started = Time.time;
            Host.Log("sound: " + clip.name);
        }
        /// <summary>
        /// Only logs the sound: isPlaying does not change, unlike Unity, where a one-shot sound
        /// makes isPlaying true while it plays.
        /// </summary>
        public void PlayOneShot(AudioClip one)
        {
            if (one != null) Host.Log("sound: " + one.name);
        }
        public void Stop() => started = -1;
        internal override void OnHostEnable() { if (playOnAwake) Play(); }
        internal override void AfterCopy() => started = -1;
    }
}
