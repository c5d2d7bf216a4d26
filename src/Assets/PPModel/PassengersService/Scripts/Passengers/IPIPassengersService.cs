using System;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using Zenject;

// The project's IPIPassengersService: the public surface of PIPassengersService, which implements it, plus ISceneService.
namespace TellaDor.Services.Passengers
{
    public interface IPIPassengersService : ISceneService
    {
        event Action OnNetReleaseAllPassengersRequests;
        event Action<PassengerType> OnNetRequestBusStop;
        event Action<PassengerType> OnNetUploadRequested;
    }
}
