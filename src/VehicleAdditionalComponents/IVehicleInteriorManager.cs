using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IVehicleInteriorManager: the public surface of VehicleInteriorManager, which implements it.
public interface IVehicleInteriorManager
{
    void Dispose();
}
