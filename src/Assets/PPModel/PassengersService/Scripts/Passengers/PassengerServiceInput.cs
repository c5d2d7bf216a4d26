/*
 * Turns button presses into passenger service requests, checking them once per frame. Init reads
 * whether the vehicle is adapted for handicapped passengers and switches common support on. Update
 * then always checks the reset action, and checks the stop and board actions only for the
 * passenger types that are enabled.
 */
using System;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengerServiceInput : MonoBehaviour, IPassengersServiceManager
    {
        [Inject] private IPassengersService passengersService;
        [Inject] private IInputService inputService;
        [Inject] private IVehicleService vehicleService;

        private bool isAdaptedForHandicapped;
        private bool isAdaptedForCommon;
        
        public void Init()
        {
            isAdaptedForHandicapped = vehicleService.StaticInfo.HudConfigurationParameters.IsAdaptedForHandicapped;
            isAdaptedForCommon = true; // always because is real bus, application cant create a non adapted busstop
        }

        public void Finish() { }

        private void Update()
        {
            CheckInputAndDo((int) ActionId.ResetPassenger, () => passengersService.ResetAll());
            if (isAdaptedForCommon)
            {
                CheckInputAndDo((int) ActionId.BusStopCommon, () => passengersService.RequestBusStop(PassengerType.Common));
                CheckInputAndDo((int) ActionId.UploadCommon, () => passengersService.UploadRequested(PassengerType.Common));
            }
            // Before Init both flags are false, so only the reset action is polled.
            // PassengersService also refuses handicapped requests again when the bus is not
            // adapted.
            if(isAdaptedForHandicapped)
            {
                CheckInputAndDo((int) ActionId.UploadHandicapped, () => passengersService.UploadRequested(PassengerType.Handicapped));
                CheckInputAndDo((int) ActionId.BusStopHandicapped, () => passengersService.RequestBusStop(PassengerType.Handicapped));
            }
        }

        /// <summary>
        /// Runs the action only when the input service reports the button down. Several actions can
        /// fire in one frame, in the order Update checks them.
        /// </summary>
        protected void CheckInputAndDo(int actionId, Action actionToDo)
        {
            if (!inputService.GetButtonDown(actionId)) return;
            actionToDo.Invoke();
        }
    }
}
