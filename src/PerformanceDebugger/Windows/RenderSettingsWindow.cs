using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The scene's render settings: fog on/off and density, ambient intensity.</summary>
    public class RenderSettingsWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 180);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            RenderSettings.fog = GUILayout.Toggle(RenderSettings.fog, "Fog");
            GUILayout.Label(string.Format("Fog density: {0:0.0000}", RenderSettings.fogDensity));
            RenderSettings.fogDensity = GUILayout.HorizontalSlider(RenderSettings.fogDensity, 0f, 0.1f);
            GUILayout.Label(string.Format("Ambient intensity: {0:0.00}", RenderSettings.ambientIntensity));
            RenderSettings.ambientIntensity = GUILayout.HorizontalSlider(RenderSettings.ambientIntensity, 0f, 8f);
        }
    }
}
