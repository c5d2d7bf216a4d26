// Stand-in for Unity (UnityEngine): audio sources, clips and the listener. No sound is played: a source keeps
// its settings and tells whether it is playing from the clock (Time.time), its clip length, pitch and loop.
namespace UnityEngine
{
    // Sound data: its length in samples, channels and rate.
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
            };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float startedAt;
        private float pausedElapsed;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        private float Elapsed => paused ? pausedElapsed : (Time.time - startedAt) * Mathf.Abs(pitch);

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null) return false;
                if (loop) return true;
                if (Elapsed < clip.length) return true;
                playing = false;
                return false;
            }
        }

        // Position in the clip, in seconds.
        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f || !playing) return 0f;
                float e = Elapsed;
                return loop ? e % clip.length : Mathf.Min(e, clip.length);
            }
            set
            {
                float t = Mathf.Max(0f, value);
                if (paused) pausedElapsed = t;
                else startedAt = Time.time - t / Mathf.Max(1e-6f, Mathf.Abs(pitch));
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            pausedElapsed = Elapsed;
            paused = true;
        }

        // A one-shot sound plays over the source's clip and leaves its state alone; no sound is made here.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour { }
}
