using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using static VehicleDynamics.Cargo;
using Id = VehicleMeshDescriptor.Skin.Id;

// The project's IVehicleConfigurationParserService: the public surface of VehicleConfigurationParserService, which implements it, plus ISceneService.
namespace VehicleFactory
{
    public interface IVehicleConfigurationParserService : ISceneService
    {
        string WindIntesity { get; }
        string WindDirection { get; }
        string WindSpace { get; }
        ParsedSettings MotorVehicleParsedSettings { get; }
        List<ParsedSettings> TrailersCreationSettings { get; }
        UserVehicleHelper UserVehicle { get; }
        int TrailerCount { get; }
        string ParseLongitudinalLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseLateralLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseVerticalLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseViscosityLevelFromDynamicsToMenu(ViscosityMode currentValue);
    }
}
