/*
 * Watches the main vehicle's perception for the bus entering a stop. While the state is active, it
 * stores that stop in BusStopSelected and sends EnterBusStopEvent.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.Serialization;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.Tooltip("Transition if the bus get in a bus stop")]
    [ActionCategory("Passengers")]
    public class EnterBusStop : FsmStateAction
    {
        IVehicleService vehicleService;
        IVehiclePerceptionController vehiclePerception;
        public FsmEvent EnterBusStopEvent;
        public FsmObject BusStopSelected;

        [Zenject.Inject]
        public void Inject(IVehicleService vService)
        {
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            // The perception controller is looked up on the first entry and reused by later
            // entries and by OnExit.
            if (ObjectUtil.IsNull(vehiclePerception))
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            vehiclePerception.OnBusStopEnter += OnBusStopEnter;
        }

        public override void OnExit()
        {
            vehiclePerception.OnBusStopEnter -= OnBusStopEnter;
        }

        private void OnBusStopEnter(BusStopPassengersDescriptor busStop)
        {
            if (ObjectUtil.IsNotNull(EnterBusStopEvent))
            {
                // The stop is stored before the event fires, so the next state, such as
                // ExitBusStop, can compare against it.
                BusStopSelected.Value = busStop;
                Fsm.Event(EnterBusStopEvent);
            }
        }
    }
}
