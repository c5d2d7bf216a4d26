// Stand-in for Unity (UnityEngine.Video): the video player and clips. There is no video decoder here: a player is
// prepared when its source exists, plays from Play() until Stop(), and shows no frames.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public sealed class VideoClip : Object
    {
    }

    public sealed class VideoPlayer : Behaviour
    {
        private readonly System.Collections.Generic.Dictionary<ushort, bool> m_EnabledTracks = new System.Collections.Generic.Dictionary<ushort, bool>();
        private readonly System.Collections.Generic.Dictionary<ushort, AudioSource> m_TargetAudioSources = new System.Collections.Generic.Dictionary<ushort, AudioSource>();
        private string m_Url = string.Empty;

        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.AudioSource;

        public string url
        {
            get => m_Url;
            set
            {
                m_Url = value ?? string.Empty;
                isPrepared = false;
                isPlaying = false;
            }
        }

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
            m_EnabledTracks[trackIndex] = enabled;
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            m_TargetAudioSources[trackIndex] = source;
        }

        // Prepared when the URL names an existing file (plain path or file://) or a web address.
        public void Prepare()
        {
            isPrepared = SourceExists(m_Url);
            if (!isPrepared) Debug.LogError("VideoPlayer cannot play url : " + m_Url);
        }

        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = isPrepared;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
        }

        private static bool SourceExists(string address)
        {
            if (string.IsNullOrEmpty(address)) return false;
            if (Uri.TryCreate(address, UriKind.Absolute, out Uri uri))
            {
                if (uri.IsFile) return File.Exists(uri.LocalPath);
                return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
            }
            return File.Exists(address);
        }
    }
}
