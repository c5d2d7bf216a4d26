/*
 * Switches the scene's cameras on or off through an injected camera service, using an FSM bool
 * that the designer sets.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using TellaDor.Services;
using TellaDor.SimulatorModes;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Camera"), Tooltip("Enable instanced cameras in scene")]
    public class EnableCamerasAction : FsmStateAction
    {
        public FsmBool enableCamera;
        private IAWSCameraService awsCamera;
        private TellaDor.SimulatorModes.ISimulatorModes simulatorMode;

        /// <summary>
        /// Zenject calls this method with both dependencies. The simulator mode is stored but not
        /// read in this class.
        /// </summary>
        [Inject]
        public void Init(IAWSCameraService pawsCamera, TellaDor.SimulatorModes.ISimulatorModes simulatorMode)
        {
            awsCamera = pawsCamera;
            this.simulatorMode = simulatorMode;
        }

        public override void OnEnter()
        {
            // The toggle is forwarded, and the action finished, only when the camera service was
            // injected.
            if (awsCamera.IsNotNull())
            {
                awsCamera.EnableCameras(enableCamera.Value);
                Finish();
            }
        }
    }
}
