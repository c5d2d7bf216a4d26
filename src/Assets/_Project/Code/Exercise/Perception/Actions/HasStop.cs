/*
 * Sends a chosen PlayMaker event when the main vehicle's perception reports a stop whose status is
 * Seen. Zenject injection subscribes to vehicle readiness, and the ready callback caches the
 * perception controller. Until that happens the check does nothing. The check runs once on
 * entering the state and, when everyFrame is set, again on each update.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception.Stimulus;
using Perception;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a stop")]
    public class HasStop : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        IVehicleService vehicleService;
        IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            // The perception controller only becomes available once the main vehicle is ready, so
            // it is fetched in the callback and not here.
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }
        void onServiceReady() {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            CheckStop();

            // Without everyFrame the action finishes after a single check.
            if (!everyFrame)
            {
                Finish();
            }
        }


        public override void OnUpdate()
        {
            CheckStop();
        }

        void CheckStop()
        {
            // The null check covers frames before the vehicle-ready callback has run. A stop that
            // is present but not yet Seen sends nothing.
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasStop && vehiclePerception.CurrentStopStatus == PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

    }
}
