/*
 * Keeps the instructor panel's weather-modifier toggles in step with the environment service. When
 * the category is available, initialization sets every toggle from the current modifier list. It
 * then subscribes to modifier changes, dust-cloud events and network errors; an environment
 * network error resyncs all toggles from the service's config. Showing the component hides the
 * chains and lateral-adherence rows when the vehicle, product or scenario lacks them, and
 * otherwise listens to the vehicle's chains controller. OnDisable removes the subscriptions,
 * checking the same Available flag that initialization used.
 */
using System;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_WeatherModifiers : InstructorHComponent
    {
        private HDES_PI_WeatherModifiers weatherModifiersDescriptor;

        [Inject]
        private IEnvironmentService environmentService;

        [Inject]
        private IEnvironmentComponents environmentComponents;

        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IConfiguration configuration;

        [Inject]
        private IContextService contextService;

        [Inject]
        private INetworkMessageService networkMessageService;

        /// <summary>
        /// Set during initialization and read on every ShowComponent to decide whether the chains
        /// and lateral-adherence rows stay visible.
        /// </summary>
        private bool         _chainsAvailable;
        private bool         _lateralAdherenceAvailable;
        /// <summary>
        /// Found when the component is shown and kept so OnDisable can unsubscribe from it.
        /// </summary>
        private Chains       _chainsController;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            weatherModifiersDescriptor = (HDES_PI_WeatherModifiers)descriptor;

            if (!Available) return;

            SetModifiers(environmentService.EnvironmentConfig.CurrentModifierEvents);
            environmentService.OnEnvModifier                              += OnEnvModifier;
            environmentComponents.DustCloudEnvironment.OnEnvEvent         += OnEnvironmentEvent;
            networkMessageService.onNetError                              += RestoreCurrentState;

            _chainsAvailable = vehicleService.RemoteStaticInfo.HasChainsAvailable();
            CheckLateralAdherenceAvailability();
        }


        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available) return;

            if (!_chainsAvailable)
            {
                // Hides the parent object, so the whole chains row disappears rather than just the
                // toggle.
                weatherModifiersDescriptor.ChainsSelectable.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                // Looked up among the graphic vehicle's children on each show; the null check
                // below covers vehicles without one.
                _chainsController = vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponentInChildren<Chains>();

                if (ObjectUtil.IsNotNull(_chainsController))
                {
                    _chainsController.OnChains += OnChains;
                }
            }

            if(!_lateralAdherenceAvailable) weatherModifiersDescriptor.LatAdherenceSelectable.transform.parent.gameObject.SetActive(false);
            
        }

        private void OnChains(bool enabled)
        {
            // Only the toggle's visual activation is changed from the vehicle's chains state; isOn
            // is left alone.
            ToggleVisualActivation(weatherModifiersDescriptor.ChainsSelectable, enabled);
        }

        private void OnEnvironmentEvent(IEnvironmentEvent environmentEvent, bool isEnabled)
        {
            // Other environment events from the dust-cloud source are ignored.
            if(environmentEvent is DustCloudEnvironment)
            {
                ToggleVisualActivation(weatherModifiersDescriptor.DustCloudButton, isEnabled);
            }
        }

        private void RestoreCurrentState(NetError obj)
        {
            // Errors of any other kind leave the toggles as they are.
            if (obj.Equals(NetError.ENVIRONMENT))
                SetModifiers(environmentService.EnvironmentConfig.CurrentModifierEvents);
        }

        /// <summary>
        /// Mirrors one modifier change onto its toggle; a modifier with no case here is ignored.
        /// </summary>
        private void OnEnvModifier(EnvironmentParams.TModifier value, bool isenabled)
        {
            switch (value)
            {
                case EnvironmentParams.TModifier.FOG:
                    if (weatherModifiersDescriptor.FogButton.isOn != isenabled)
                        weatherModifiersDescriptor.FogButton.isOn = isenabled;
                    break;
                case EnvironmentParams.TModifier.AQUAPLANING:
                    // The comparison keeps ActivateToggleForTime from running when the toggle
                    // already matches.
                    if (weatherModifiersDescriptor.AquaplaningButton.isOn != isenabled)
                    {
                        // Switching aquaplaning off first calls ActivateToggleForTime on the
                        // button's HCOM_PI_Value; oil below does the same.
                        if(!isenabled) weatherModifiersDescriptor.AquaplaningButton.GetComponent<HCOM_PI_Value>().ActivateToggleForTime();
                        weatherModifiersDescriptor.AquaplaningButton.isOn = isenabled;
                    }
                        
                    break;
                case EnvironmentParams.TModifier.DEGRADEDASPHALT:
                    if (weatherModifiersDescriptor.DegradedAsphaltButton.isOn != isenabled)
                        weatherModifiersDescriptor.DegradedAsphaltButton.isOn = isenabled;
                    break;
                case EnvironmentParams.TModifier.ICYADHERENCE:
                    if (weatherModifiersDescriptor.LatAdherenceSelectable.isOn != isenabled)
                        weatherModifiersDescriptor.LatAdherenceSelectable.isOn = isenabled;
                    break;
                case EnvironmentParams.TModifier.OIL:
                    if (weatherModifiersDescriptor.OilButton.isOn != isenabled)
                    {
                        if(!isenabled) weatherModifiersDescriptor.OilButton.GetComponent<HCOM_PI_Value>().ActivateToggleForTime();
                        weatherModifiersDescriptor.OilButton.isOn = isenabled;
                    }
                        
                    break;
            }
            
        }

        /// <summary>
        /// Each toggle is on only if its modifier is in the list, so an absent modifier switches
        /// its toggle off. Example: a list of FOG and OIL turns Fog and Oil on and the other three
        /// off.
        /// </summary>
        private void SetModifiers ( System.Collections.Generic.List<EnvironmentParams.TModifier> list )
        {
            weatherModifiersDescriptor.FogButton.isOn = list.Contains ( EnvironmentParams.TModifier.FOG );
            weatherModifiersDescriptor.AquaplaningButton.isOn = list.Contains ( EnvironmentParams.TModifier.AQUAPLANING );
            weatherModifiersDescriptor.DegradedAsphaltButton.isOn = list.Contains ( EnvironmentParams.TModifier.DEGRADEDASPHALT );
            weatherModifiersDescriptor.LatAdherenceSelectable.isOn = list.Contains(EnvironmentParams.TModifier.ICYADHERENCE);
            weatherModifiersDescriptor.OilButton.isOn = list.Contains(EnvironmentParams.TModifier.OIL);

        }

        private void OnDisable()
        {
            if (!Available) return;
            environmentService.OnEnvModifier -= OnEnvModifier;
            environmentComponents.DustCloudEnvironment.OnEnvEvent -= OnEnvironmentEvent;
            networkMessageService.onNetError -= RestoreCurrentState;

            if (ObjectUtil.IsNotNull(_chainsController)) _chainsController.OnChains -= OnChains;
        }

        /// <summary>
        /// The product flag is checked first; only if it is set does the scenario get a say.
        /// </summary>
        private void CheckLateralAdherenceAvailability()
        {
            _lateralAdherenceAvailable = configuration.ProductModel.ProductHasLateralAdherence;

            if (!_lateralAdherenceAvailable) return;

            var scene = string.Empty;
            // With no SCENARIO exercise parameter, availability stays at the product flag's value.
            if (contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
            {
                // First throws if no entry's Value matches the scenario name.
                var scenario = configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scene));
                // The flag is a string, so only "1" counts. Example: a product with the feature
                // but a scenario with "0" hides the row.
                _lateralAdherenceAvailable = scenario.HasLateralAdherence.Equals("1");
            }

        }


        protected override void CheckCategoryAvailability()
        {
            Available = configuration.ProductModel.ProductEnvironmentModifiers;
        }
    }
}
