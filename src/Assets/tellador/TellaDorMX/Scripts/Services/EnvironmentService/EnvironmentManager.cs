using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine;

// The project's scene light bridge: dims the scene's directional (sun) lights for the time of day, from their
// intensity at start (full by day, low at dawn and dusk, moonlight at night), and a little more under heavy weather.
namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentManager : EnvironmentBridgeManager
    {
        private readonly Dictionary<Light, float> baseIntensities = new Dictionary<Light, float>();
        private float daytimeFactor = 1f;
        private float weatherFactor = 1f;

        public EnvironmentManager(ISceneryService sceneryService) : base(sceneryService)
        {
        }

        protected override void OnSceneryServiceReady(IService service)
        {
            baseIntensities.Clear();
            foreach (Light light in Object.FindObjectsOfType<Light>())
            {
                if (light.type == LightType.Directional)
                    baseIntensities[light] = light.intensity;
            }
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            switch (daytime)
            {
                case EnvironmentParams.TDaytime.NIGHT: daytimeFactor = 0.05f; break;
                case EnvironmentParams.TDaytime.DAWN:
                case EnvironmentParams.TDaytime.DUSK: daytimeFactor = 0.4f; break;
                default: daytimeFactor = 1f; break;
            }
            ApplyIntensities();
        }

        public override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            bool overcast = weather != EnvironmentParams.TWeather.SUNNY;
            weatherFactor = overcast ? 1f - 0.15f * (1 + (int)intensity) : 1f;
            ApplyIntensities();
        }

        private void ApplyIntensities()
        {
            foreach (KeyValuePair<Light, float> pair in baseIntensities)
            {
                if (pair.Key != null)
                    pair.Key.intensity = pair.Value * daytimeFactor * weatherFactor;
            }
        }
    }
}
