/*
 * Turns the child light sets off during DAY and on for any other daytime. Zenject injection
 * registers the component with the orchestrator. InitializeInScene then subscribes to environment
 * configuration changes and applies the current daytime at once. FinalizeInScene removes the
 * subscription so the service no longer calls back into a finished scene.
 */
using Zenject;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class LightSetControllerByEnvironment : MonoBehaviour, IInitializeInScene, IFinalizeInScene
    {
        IEnvironmentService environmentService;
        [SerializeField] LightSetController[] lightSetController;

        [Inject]
        void Inject(IOrchestrator orchestrator, IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }

        public void InitializeInScene()
        {
            environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
            // Applying here covers a daytime that was already set before this handler was
            // attached.
            ChangeLights(environmentService.EnvironmentConfig.CurrentDaytime);
        }

        public void FinalizeInScene()
        {
            environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration; 
        }

        private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            ChangeLights(environmentConfiguration.CurrentDaytime);
        }

        private void ChangeLights(EnvironmentParams.TDaytime daytime)
        {
            // Every daytime other than DAY counts as dark, so any new daytime value also turns the
            // lights on.
            if (daytime == EnvironmentParams.TDaytime.DAY)
            {
                TurnOff();
            }
            else
            {
                TurnOn();
            }
        }

        void TurnOn()
        {
            foreach (var lightSet in lightSetController)
            {
                lightSet.TurnOn();
            }
        }

        void TurnOff()
        {
            foreach (var lightSet in lightSetController)
            {
                lightSet.TurnOff();
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it fills the array
        /// from the children, including inactive ones.
        /// </summary>
        void Reset()
        {
            lightSetController = GetComponentsInChildren<LightSetController>(true);
        }
    }
}
