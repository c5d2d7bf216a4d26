using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

using TellaDor.Services.Passengers;
// The project's IPassengersService: the public surface of PassengersService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IPassengersService : ISceneService
    {
        event Action OnStartFlow;
        event Action OnFinishFlow;
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
        event Action<PassengerType> OnUnboardingStart;
        event Action<PassengerType> OnUnboardingCompleted;
        event Action OnReleaseAllPassengersRequests;
        event Action<PassengerType> OnUnboardPassengersRequest;
        event Action<PassengerType> OnBoardPassengersRequest;
        event Action<PassengerType> OnReleaseUnboardPassengersRequest;
        void RequestBusStop(PassengerType passengerType);
        void UploadRequested(PassengerType passengerType);
        bool IsStopRequested(PassengerType type);
        bool IsUploadStopRequested(PassengerType type);
        bool AnyRequest();
        BusStopPassengersDescriptor GetSelectedBusStop();
        void ReleaseAllPassengersRequests(bool force = false);
        void ResetAll();
    }
}
