using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IPassengersReceiverSyncHandler: the public surface of PassengersReceiverSyncHandler, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengersReceiverSyncHandler
    {
        void Init();
        void RemoveAllSyncsFromVehicle();
        void Finish();
    }
}
