using System;
using UnityEngine;
using TellaDor.Services.AWSCamera;
using Perception;
using Rewired;
using Zenject;

namespace TellaDor.Services
{
    public class SimpleLogicCamera : MonoBehaviour, ILogicCamera
    {
        private IInputService _inputService;

        // Camera game object
        public GameObject CameraGameObject { get; private set; }
        // Camera settings
        public LogicCameraSetting Setting { get; private set; }

        // Cameras (depende da versao, stereo, etc)
        public Camera[] EnvironmentCameras { get; private set; }
        public Camera[] EffectsCameras { get; private set; }
        public Camera[] GlobalCameras { get; private set; }
        public Camera[] VehicleCameras { get; private set; }

        // Camera behaviour
        public ICameraBehaviourData CurrentBehaviour { get; private set; }

		// EnableFreeCameraInputEvents and EnableBehaviourUpdates are used by the tutorial to block the player from controlling the camera 
		// but we still want the current behaviour to continue to update in order to be at the default position when we ask for it with changeBehaviour 
		public bool EnableFreeCameraInputEvents { get; set; }
		public bool EnableBehaviourUpdates { get; set; }

        [Inject]
        private void Construct(IInputService inputService)
        {
            _inputService = inputService;
        }

        public ICameraPerceptionController PerceptionController {
            get;
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviour)
        {
        }

        public void ChangePivot(Pivot pivot, PIVOT_TYPE type)
        {
        }

        public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
        }

        public void EnableInstancedCameras(bool enable)
        {
        }

        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
        }

        public void ApplyTirednessLevel(TirednessLevel level)
        {
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
        }

        public void ApplyNextTirednessLevel(bool nextLevel)
        {
        }
    }
}
