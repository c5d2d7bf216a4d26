using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

// The project's IBusStopPassengersManager: the public surface of BusStopPassengersManager, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IBusStopPassengersManager
    {
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
        event Action<IPassenger> OnAddPassenger;
        void Init(IEnumerable<BusStopPassengersDescriptor> busStops);
        IBusStopPassengers SelectedStop { get; }
        void SelectBusStop(BusStopPassengersDescriptor busStop);
        void ForgetBusStop();
        void Near(BusStopPassengersDescriptor busStop);
        void StopHalt();
        void DisableCollisions();
        bool AnyRequest();
        void RequestStop(PassengerType passengerType);
        void ClearRequest(PassengerType passengerType);
        void ForceCompleteTransfer();
        bool IsStopRequested(PassengerType type);
        void Init();
        void Finish();
    }
}
