using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The scene's audio sources: playing or not, volume, played or stopped on demand.</summary>
    public class AudioWindow : BaseWindow
    {
        private Vector2 size = new Vector2(350, 350);
        private Vector2 scroll;
        private bool onlyPlaying = true;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            onlyPlaying = GUILayout.Toggle(onlyPlaying, "Only playing sources");

            scroll = GUILayout.BeginScrollView(scroll);
            foreach (AudioSource source in FindObjectsOfType<AudioSource>())
            {
                if (onlyPlaying && !source.isPlaying)
                    continue;

                GUILayout.BeginHorizontal();
                GUILayout.Label(string.Format("{0} ({1})", source.name, source.clip != null ? source.clip.name : "no clip"));
                if (GUILayout.Button(source.isPlaying ? "Stop" : "Play"))
                {
                    if (source.isPlaying) source.Stop();
                    else source.Play();
                }
                GUILayout.EndHorizontal();
                source.volume = GUILayout.HorizontalSlider(source.volume, 0f, 1f);
            }
            GUILayout.EndScrollView();
        }
    }
}
