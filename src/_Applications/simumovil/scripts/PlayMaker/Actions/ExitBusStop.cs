/*
 * Sends ExitBusStopEvent when the main vehicle's perception reports that the stop held in
 * BusStopSelected is no longer detected. Other stops going missing are ignored.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [HutongGames.PlayMaker.Tooltip("Transition if the bus gets out of the bus stop")]
    public class ExitBusStop : FsmStateAction
    {
        public FsmEvent ExitBusStopEvent;
        IVehicleService vehicleService;
        IVehiclePerceptionController vehiclePerception;
        public FsmObject BusStopSelected;

        [Zenject.Inject]
        public void Inject(IVehicleService vService)
        {
            vehicleService = vService;
        }

        public override void OnEnter()
        {
            // Looked up on the first entry and kept for later entries and OnExit.
            if (ObjectUtil.IsNull(vehiclePerception))
                vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            vehiclePerception.OnBusStopMissing += OnBusStopExit;
        }

        private void OnBusStopExit(BusStopPassengersDescriptor busStop)
        {
            if (ObjectUtil.IsNull(BusStopSelected) || ObjectUtil.IsNull(ExitBusStopEvent))
                return;

            // Compared with == against the stop EnterBusStop stored. For example, losing a
            // neighbouring stop while at the selected one causes no transition.
            if (BusStopSelected.Value == busStop)
            {
                Fsm.Event(ExitBusStopEvent);
            }
        }

        public override void OnExit()
        {
            vehiclePerception.OnBusStopMissing -= OnBusStopExit;
        }
    }
}
