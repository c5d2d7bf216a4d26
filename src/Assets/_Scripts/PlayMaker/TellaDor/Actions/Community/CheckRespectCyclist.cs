/*
 * Watches the main vehicle for coming too close to cyclists and raises an infraction event once
 * per episode. While the speed is at or above the minimum, each frame it asks the vehicle's
 * perception controller whether any Bike-tagged entity in the "P_Traffic" layer is within the set
 * distance. Injection supplies the vehicle service, and the perception controller and half the
 * vehicle's width are captured in the vehicle-ready callback, which must have run before a
 * distance check. The flag _reportedAvailable re-arms whenever speed drops below the minimum, no
 * bike is near, or the state is entered.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Perception;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Infractions")]
    [Tooltip("Gets feedback when the user's vehicle does not respect the safety distance with cyclists")] 
    public class CheckRespectCyclist : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("Vehicle speed.")]
        public FsmFloat vehicleSpeed;

        [Tooltip("Minimum speed to check.")]
        public FsmFloat minSpeed;

        [Tooltip("Minimum distance allowed between user vehicle and cyclist.")]
        public FsmFloat distance;

        [Tooltip("Distance from the center of the entity to the edge of its collider.")]
        public FsmFloat entityOffset;

        [RequiredField]
        [Tooltip("The event to send when there is a infraction.")]
        public FsmEvent sendInfractionEvent;

        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleService _vehicleService;
        /// <summary>
        /// Latch: true lets the next detected proximity send the event; it is cleared after sending
        /// so a bike that stays close does not fire every frame.
        /// </summary>
        private bool _reportedAvailable;
        /// <summary>
        /// Half the main vehicle's width, passed as the vehicle's own edge offset; for example, a
        /// width of 2 gives 1.
        /// </summary>
        private float _offset;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // The callback fires once the main vehicle is ready; until then _vehiclePerception is
            // null.
            _vehicleService.SubscribeVehicleReady(onServiceReady);
            _reportedAvailable = true;
        }

        private void onServiceReady()
        {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _offset = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>().Width / 2f;
        }
        public override void OnEnter()
        {
            base.OnEnter();
            // Re-arm on entry so a new visit can report even if the previous one ended during an
            // infraction.
            _reportedAvailable = true;
        }

        public override void OnUpdate()
        {
            // Below the minimum speed nothing is checked and the latch re-arms; for example, with
            // minSpeed 5 and a speed of 3, the bike distance is not queried.
            if (!MinimumSpeedToCheck())
            {
                _reportedAvailable = true;
            }
            else
                CheckTypeOfPerceivedEntityAndDistance();
        }

        private void CheckTypeOfPerceivedEntityAndDistance()
        {
            // Only the Bike tag is queried, and the controller combines the threshold with both
            // the vehicle offset and the per-entity collider offset.
            if (_vehiclePerception.HasEntitiesOfTypesInLowerDistanceInLayer(new System.Collections.Generic.List<Tags> { Tags.Bike }, distance.Value, _offset, entityOffset.Value, "P_Traffic"))
            {
                if (_reportedAvailable)
                {
                    // Fires only on the first frame of a proximity episode.
                    Fsm.Event(eventTarget, sendInfractionEvent);
                    _reportedAvailable = false;
                }
            }
            else
            {
                _reportedAvailable = true;
            }
        }

        private bool MinimumSpeedToCheck()
        {
            // Inclusive comparison: a speed equal to minSpeed is still checked.
            return vehicleSpeed.Value >= minSpeed.Value;
        }
    }
}
