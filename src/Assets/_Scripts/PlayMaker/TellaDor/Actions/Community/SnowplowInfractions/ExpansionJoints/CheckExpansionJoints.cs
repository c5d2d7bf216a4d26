/*
 * Raises an infraction event when the snowplow's blade is down, not floating, and the main
 * vehicle's perception reports expansion joint entities. Injection provides the vehicle service
 * and environment components, and the perception controller and snowplow component are fetched
 * once the main vehicle is ready. OnUpdate does nothing until both the deformable surface
 * environment and the snowplow exist. Floating mode or a raised blade re-arm the flag
 * _reportedAvailable. Otherwise CheckInfraction sends the event once per stretch of detected
 * joints.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when hitting the expansion joints ")]
    public class CheckExpansionJoints : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        /// <summary>
        /// Compared directly against the snowplow's Lift value; a lift below this counts as down.
        /// </summary>
        [Tooltip("Negligible shovel height")]
        public float negligibleShovelHeight;

        private IVehicleService _vehicleService;
        private IVehiclePerceptionController _vehiclePerception;
        private TellaDor.Services.EnvironmentService.IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Latch: true lets the next detected joint send the event; it is cleared after sending.
        /// </summary>
        private bool _reportedAvailable;

        [Inject]
        public void PostInject(IVehicleService vehicleService,
            TellaDor.Services.EnvironmentService.IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _snowPlow = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            // Until both the surface environment and the snowplow are present, the latch is left
            // unchanged.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
                return;

            // Floating mode clears the case regardless of blade height.
            if (HasFloatingMode())
            {
                _reportedAvailable = true;
            }
            else if (!IsShovelDown())
            {
                _reportedAvailable = true;
            }
            else
                CheckInfraction();
        }

        private bool HasFloatingMode()
        {
            return _snowPlow.IsInFloatingMode;
        }

        private bool IsShovelDown()
        {
            var shovelHeight = _snowPlow.Lift;
            // Strict comparison: with a threshold of 0.1, a Lift of 0.05 is down, while 0.1 counts
            // as up.
            return shovelHeight < negligibleShovelHeight;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private void CheckInfraction()
        {
            // The perception controller decides whether expansion joints are currently detected.
            if (_vehiclePerception.HasExpansionJointEntities)
            {
                if (_reportedAvailable)
                {
                    // Fires on the first frame joints are seen with the blade down, not on every
                    // frame.
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                // Re-arms once no joints are perceived, so the next joint crossed reports again.
                _reportedAvailable = true;
            }
        }
    }
}
