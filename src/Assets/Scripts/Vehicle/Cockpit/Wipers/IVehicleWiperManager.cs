using System;
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IVehicleWiperManager: the public surface of VehicleWiperManager, which implements it.
public interface IVehicleWiperManager
{
    event Action<Animator> OnPlayWiper;
    event Action OnStopWiper;
    void Initialize();
    int GetWiperStatus();
    void Dispose();
    Animator GetMainAnimator();
}
