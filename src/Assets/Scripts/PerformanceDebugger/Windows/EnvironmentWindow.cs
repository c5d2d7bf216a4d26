/*
 * Lets the user edit the fog density of EnviroSky's current weather preset. DoStart subscribes to
 * the zone-weather-changed event and DoEnd unsubscribes from it. The handler keeps the latest
 * preset, and the window draws nothing until that event has fired at least once.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class EnvironmentWindow : BaseWindow
    {
        private EnviroWeatherPreset preset;
        float fog = 0f;

        protected override Vector2 WindowSize() => new Vector2(250, 250);

        protected override void DoStart()
        {
            EnviroSky.instance.OnZoneWeatherChanged += OnZoneWeatherChanged;
        }

        protected override void DoEnd()
        {
            EnviroSky.instance.OnZoneWeatherChanged -= OnZoneWeatherChanged;
        }

        void OnZoneWeatherChanged(EnviroWeatherPreset weathertype, EnviroZone zone)
        {
            preset = weathertype;
        }

        protected override void PrintWindow()
        {
            if (preset == null)
                return;

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fog Density: ");
            if (float.TryParse(GUILayout.TextField(preset.fogDensity.ToString()), out float density))
                preset.fogDensity = density;
            GUILayout.EndHorizontal();
        }
    }
}
