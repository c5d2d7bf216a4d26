using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

// The project's IVehicleFactoryService: the public surface of VehicleFactoryService, which implements it, plus ISceneService.
namespace VehicleFactory
{
    public interface IVehicleFactoryService : ISceneService
    {
        UserVehicleHelper UserVehicleStaticInfo { get; }
        UserVehicleFactory UserVehicleFactory { get; }
        MotorVehicleFactory MotorVehicleFactory { get; }
        List<TrailerFactory> TrailerFactories { get; }
    }
}
