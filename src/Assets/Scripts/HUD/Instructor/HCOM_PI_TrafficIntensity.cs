/*
 * Keeps four traffic intensity toggles (none, few, medium, many) matched to the exercise's traffic
 * level. Initialization selects a toggle from the exercise's original "TRAFFIC_INTENSITY"
 * parameter. While shown, the component follows the traffic service's intensity changes, and on a
 * traffic network error it applies the value parsed from ConfigurationProjectKeys.TRAFFIC_NONE.
 * Handlers are attached and detached only when the scenario is available.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Globalization;
using TellaDor.Services.Network.Messages;
using Zenject;
using TellaDor.Exercise;

namespace TellaDor.HUD
{
    public class HCOM_PI_TrafficIntensity : InstructorHComponent
    {
        private HDES_PI_TrafficIntensity trafficIntensityDescriptor;

        [Inject]
        private IContextService _contextService;

        [Inject]
        private ITrafficService trafficService;

        [Inject]
        private INetworkMessageService networkMessageService;

        [Inject]
        private IConfiguration _configuration;

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            // With no traffic in the scenario nothing is subscribed, matching the same guard in
            // OnDisable.
            if (!Available)
                return;
            
            trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
            networkMessageService.onNetError += RestoreCurrentState;
        }

        /// <summary>
        /// The parameter string must match exactly: "0.33" selects few and any unlisted string
        /// selects none. When the key is absent, no toggle is set.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            trafficIntensityDescriptor = (HDES_PI_TrafficIntensity)descriptor;

            string intensity = string.Empty;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out intensity))
            {
                switch (intensity)
                {
                    case "0.00":
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;

                    case "0.33":
                        (trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
                        break;

                    case "0.66":
                        (trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
                        break;

                    case "1.00":
                        (trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
                        break;

                    default:
                        (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
                        break;
                }
            }
        }

        private void RestoreCurrentState(NetError obj)
        {
            if (obj.Equals(NetError.TRAFFIC))
            {
                float intensity;
                // The invariant culture lets the "." separator parse on any locale; if parsing
                // fails, the toggles stay as they are.
                if (float.TryParse(ConfigurationProjectKeys.TRAFFIC_NONE, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out intensity))
                {
                    OnTrafficIntensityChanged(intensity);
                }
            }
        }
        private void OnTrafficIntensityChanged(float trafficIntensity)
        {
            // Exact float equality against the parsed literals: 0.33f selects few, while 0.3f
            // matches nothing and leaves the current toggle on.
            if (trafficIntensity.Equals(float.Parse("0.00", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.noneTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("0.33", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.fewTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("0.66", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.mediumTrafficButton as Toggle).isOn = true;
            }
            else if (trafficIntensity.Equals(float.Parse("1.00", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)))
            {
                (trafficIntensityDescriptor.manyTrafficButton as Toggle).isOn = true;
            }
        }

        protected override void CheckCategoryAvailability()
        {
            string scene = string.Empty;
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
                var param = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO");
                // The scenario must be listed in the parameter DB, because First throws when no
                // value matches.
                ExerciseParamValue scenario = param.Values.First(x => x.Value.Equals(scene));

                // Available is true only when HasTraffic is "1"; when the exercise has no
                // SCENARIO, Available is left unchanged.
                Available = ObjectUtil.IsNotNull(scenario) && scenario.HasTraffic.Equals("1");

            }
        }

        private void OnDisable()
        {
            if (!Available)
                return;
            
            trafficService.OnTrafficIntensityChanged -= OnTrafficIntensityChanged;
            networkMessageService.onNetError -= RestoreCurrentState;
        }
    }
}
