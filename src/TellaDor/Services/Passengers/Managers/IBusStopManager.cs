using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

// The project's IBusStopManager: the public surface of BusStopManager, which implements it.
namespace TellaDor.Services.Passengers.Managers
{
    public interface IBusStopManager
    {
        event Action<BusStopPassengersDescriptor> OnBusStopSelected;
        event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        void Init();
        void OnUpdate();
        BusStopPassengersDescriptor GetNextBusStop();
        void BoardPassengersRequest(PassengerType passengerType);
        bool IsUploadRequested(PassengerType type);
        void ReleaseAllRequests();
        void Finish();
    }
}
