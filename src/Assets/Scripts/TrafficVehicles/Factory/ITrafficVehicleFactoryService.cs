using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's ITrafficVehicleFactoryService: the public surface of TrafficVehicleFactoryService, which implements it, plus ISceneService.
namespace VehicleFactory
{
    public interface ITrafficVehicleFactoryService : ISceneService
    {
        TrafficVehicleFactory TrafficVehicleFactory { get; }
        void Create(TrafficVehicleInfo.Id vehicleId, Action<GameObject> onVehicleCreated);
    }
}
