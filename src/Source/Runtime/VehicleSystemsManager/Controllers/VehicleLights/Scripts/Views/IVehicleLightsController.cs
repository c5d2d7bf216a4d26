using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

// The project's IVehicleLightsController: the public surface of VehicleLightsController, which implements it.
public interface IVehicleLightsController
{
    bool IsReady { get; }
    event Action OnReady;
    void Initialize();
    void SetBlinker(VehicleLightsController.LightID blinker);
    void SetLightBurst(VehicleLightsController.LightID burst);
    void SetWarnings(VehicleLightsController.LightID warning);
    bool GetLightStatus(VehicleLightsController.LightID lightID);
    void SetLightEnabled(VehicleLightsController.LightID lightID, bool IsEnabled);
    void SubscribeToFlow(IOrchestrator orchestrator);
    void InitializeInScene();
}
