using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Quality level and shadow settings, changed live.</summary>
    public class QualitySettingsWindow : BaseWindow
    {
        private Vector2 size = new Vector2(250, 200);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Quality level: " + QualitySettings.qualityLevel);
            if (GUILayout.Button("-") && QualitySettings.qualityLevel > 0)
                QualitySettings.SetQualityLevel(QualitySettings.qualityLevel - 1, true);
            if (GUILayout.Button("+"))
                QualitySettings.SetQualityLevel(QualitySettings.qualityLevel + 1, true);
            GUILayout.EndHorizontal();

            GUILayout.Label(string.Format("Shadow distance: {0:0}", QualitySettings.shadowDistance));
            QualitySettings.shadowDistance = GUILayout.HorizontalSlider(QualitySettings.shadowDistance, 0f, 1000f);

            GUILayout.Label("Shadow cascades: " + QualitySettings.shadowCascades);
            QualitySettings.shadowCascades = Mathf.RoundToInt(GUILayout.HorizontalSlider(QualitySettings.shadowCascades, 0f, 4f));
        }
    }
}
