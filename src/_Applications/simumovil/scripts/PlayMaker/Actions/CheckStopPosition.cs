/*
 * PlayMaker action that, on state entry, tests whether the main vehicle lies within the selected
 * bus stop's area. It reads the vehicle's bounds and transform from the vehicle service and the
 * stop's bounds and collider transform from the passengers service. It then passes all four to
 * BoundsUtils.Contains, stores the outcome in CorrectBusStopPosition and sends CorrectEvent or
 * IncorrectEvent to match. An event left unset is skipped, while the bool is written in both
 * cases.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.Tooltip("Checks correct stop position for bus stop")]
    [ActionCategory("Passengers")]
    public class CheckStopPosition : FsmStateAction
    {
        public FsmEvent CorrectEvent;
        public FsmEvent IncorrectEvent;
        public FsmBool CorrectBusStopPosition;

        private IVehicleService vehicleService;

        private Bounds vehicleBounds;
        private IPassengersService passengersService;
        private Bounds busStopBounds;
        private Transform busStopTransform;
        private Transform vehicleTransform;

        [Zenject.Inject]
        public void Construct([Zenject.InjectOptional]IPassengersService pService, IVehicleService vService)
        {
            vehicleService = vService;
            passengersService = pService;
        }

        public override void OnEnter()
        {
            // Only the passengers service is optional; without it nothing is written and no event
            // is sent.
            if (ObjectUtil.IsNull(passengersService))
                return;

            vehicleBounds = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform;

            busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;
            busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;

            CheckCorrectPosition();
        }

        private void CheckCorrectPosition()
        {
            if (ContainBounds())
            {
                CorrectBusStopPosition.Value = true;
                if (CorrectEvent != null)
                    Fsm.Event(CorrectEvent);
            }
            else
            {
                CorrectBusStopPosition.Value = false;
                if (IncorrectEvent != null)
                    Fsm.Event(IncorrectEvent);
            }
        }

        /// <summary>
        /// Public, but it reads the fields cached in OnEnter, so before entry it would see default
        /// bounds and null transforms.
        /// </summary>
        public bool ContainBounds()
        {
            return BoundsUtils.Contains(busStopBounds, busStopTransform, vehicleBounds, vehicleTransform);
        }
    }
}
