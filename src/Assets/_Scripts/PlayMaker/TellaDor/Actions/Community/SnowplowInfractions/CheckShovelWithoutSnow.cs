/*
 * Raises an infraction event when the snowplow drives faster than a minimum speed on snow-free
 * ground while its blades are not stowed. Injection provides the vehicle service and environment
 * components, and the perception controller and snowplow component are fetched when the main
 * vehicle is ready. OnUpdate waits until both the deformable surface environment and the snowplow
 * exist. It then tests in order: snow present, too slow, and blades lifted and turned back each
 * re-arm the latch. In any other case ReportInfringement sends the event once until one of those
 * branches re-arms it.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.EnvironmentService.IEnvironmentComponents;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Snowplow Infractions")]
    [Tooltip("Gets feedback when there is no snow and the shovel is down")]
    public class CheckShovelWithoutSnow : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        /// <summary>
        /// Fraction of full lift still treated as raised; 0.05 means a LiftPercentage of 0.95 or
        /// more counts as up.
        /// </summary>
        [Tooltip("Negligible percentage of blade height [0-1].")]
        public float negligibleShovelHeight;

        /// <summary>
        /// Largest TurnFromMinimum either blade may show and still count as in place.
        /// </summary>
        [Tooltip("Negligible turning degrees.")]
        public float negligibleTurningDegrees;

        [Tooltip("Minimum vehicle speed to consider infringement.")]
        public float minVehicleSpeed;

        [Tooltip("The event to send when there is a infraction.")]
        [RequiredField]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        private TellaDor.Services.EnvironmentService.IEnvironmentComponents _environmentComponents;
        private ISnowPlow _snowPlow;
        /// <summary>
        /// Latch: true lets the next infringement send the event; it is cleared after sending.
        /// </summary>
        private bool _reportedAvailable;

        [Inject]
        public void PostInject(IVehicleService vehicleService,
            TellaDor.Services.EnvironmentService.IEnvironmentComponents environmentComponents)
        {
            _vehicleService = vehicleService;
            _environmentComponents = environmentComponents;
            vehicleService.SubscribeVehicleReady(onServiceReady);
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
            // Nothing is evaluated, and the latch is left unchanged, until ObjectUtil.IsNull
            // reports both the surface environment and the snowplow as present.
            if (ObjectUtil.IsNull(_environmentComponents.DeformableSurfaceEnvironment) || ObjectUtil.IsNull(_snowPlow))
                return;

            // Snow is checked first, so when snow is present no speed or blade condition matters.
            if (IsSnowy())
            {
                _reportedAvailable = true;
            }
            else if (!HasEnoughSpeed())
            {
                _reportedAvailable = true;
            }
            else if (IsShovelUp() && IsShovelPlaced())
            {
                _reportedAvailable = true;
            }
            else
                ReportInfringement();
        }

        private bool IsShovelPlaced()
        {
            var LturningAngle = _snowPlow.LeftBlade.TurnFromMinimum;
            var RturningAngle = _snowPlow.RightBlade.TurnFromMinimum;
            // Both blades must be within the limit; with a limit of 5, a left turn of 3 and a
            // right turn of 7 give false.
            return LturningAngle <= negligibleTurningDegrees && RturningAngle <= negligibleTurningDegrees;
        }

        private bool HasEnoughSpeed()
        {
            // Strict comparison: a speed equal to minVehicleSpeed is not enough to report.
            return vehicleSpeed.Value > minVehicleSpeed;
        }

        private bool IsSnowy()
        {
            // With deformation disabled, the ground counts as snow-free whatever thickness is
            // configured.
            if (!_environmentComponents.DeformableSurfaceEnvironment.EnableDeformation)
                return false;

            // Any default thickness other than Snow0 counts as snowy.
            return !_environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault.Equals(TellaDor.Services.EnvironmentService.ThicknessSnowMode.Snow0);
        }

        private bool IsShovelUp()
        {
            // With negligibleShovelHeight 0.1 the threshold is 0.9, so a LiftPercentage of 0.92 is
            // up and 0.85 is not.
            return _snowPlow.LiftPercentage >= 1 - negligibleShovelHeight;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        private void ReportInfringement()
        {
            // Sends only once per episode; the re-arming branches in OnUpdate reset the latch.
            if (_reportedAvailable)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
                _reportedAvailable = false;
            }
        }
    }
}
