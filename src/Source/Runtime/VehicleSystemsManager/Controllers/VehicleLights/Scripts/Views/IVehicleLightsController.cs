using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

// The project's IVehicleLightsController: the public surface of VehicleLightsController, which implements it, plus ISceneService.
public interface IVehicleLightsController : ISceneService
{
    bool IsReady { get; }
    event Action OnReady;
    void Initialize();
    void SetBlinker(LightID blinker);
    void SetLightBurst(LightID burst);
    void SetWarnings(LightID warning);
    bool GetLightStatus(LightID lightID);
    void SetLightEnabled(LightID lightID, bool IsEnabled);
    void SubscribeToFlow(IOrchestrator orchestrator);
}
