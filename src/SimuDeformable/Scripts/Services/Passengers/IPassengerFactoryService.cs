using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

// The project's IPassengerFactoryService: the public surface of PassengerFactoryService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IPassengerFactoryService : ISceneService
    {
        PassengerFactory PassengerFactory { get; }
        PassengerFactory _passengerFactory { get; }
        PassengerDescriptor AcquirePropPassenger(PassengerType type);
        void DestroyPassenger(PassengerDescriptor passenger);
        List<string> GetPassengers();
        List<PassengerDescriptor> GetAllPassengers();
        GameObject GetWheelchair();
        IPassenger AcquirePassenger(PassengerType type);
        void ReleasePassenger(IPassenger passenger);
    }
}
