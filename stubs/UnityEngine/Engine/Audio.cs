// Stand-in for Unity (UnityEngine): audio sources, clips and the listener. No sound is played: a source keeps
// its settings and tells whether it is playing from the clock (Time.time), its clip length, pitch and loop.
namespace UnityEngine
{
    // Sound data: held as samples.
    public class AudioClip : Object
    {
        private float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                data = new float[lengthSamples * channels],
            };
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) buffer[i] = data[start + i];
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length && start + i < data.Length; i++) data[start + i] = buffer[i];
            return true;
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
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioClip lastOneShot { get; private set; }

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

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Time.time - pausedElapsed / Mathf.Max(1e-6f, Mathf.Abs(pitch));
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => lastOneShot = clip;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
