using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Screen resolution: shows the current one and applies a width, height and full-screen mode.</summary>
    public class ResolutionWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 150);
        private string width;
        private string height;
        private bool fullScreen;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            width = Screen.width.ToString();
            height = Screen.height.ToString();
            fullScreen = Screen.fullScreen;
        }

        protected override void PrintWindow()
        {
            GUILayout.Label(string.Format("Current: {0} x {1}", Screen.width, Screen.height));

            GUILayout.BeginHorizontal();
            width = GUILayout.TextField(width);
            height = GUILayout.TextField(height);
            GUILayout.EndHorizontal();
            fullScreen = GUILayout.Toggle(fullScreen, "Full screen");

            int w, h;
            if (GUILayout.Button("Apply") && int.TryParse(width, out w) && int.TryParse(height, out h) && w > 0 && h > 0)
                Screen.SetResolution(w, h, fullScreen);
        }
    }
}
