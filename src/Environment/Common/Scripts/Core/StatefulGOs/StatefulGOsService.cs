/*
 * Keeps the StatefulGODescriptor objects found in the scene and calls Respawn on each one whenever
 * the vehicle service raises OnStartSpawn. Injection subscribes to vehicle readiness, and only
 * then is OnStartSpawn hooked. InitializeInScene fills the list and signals readiness,
 * FinalizeInScene drops the list, and OnExerciseEndInScene unhooks the spawn handler.
 */
using System;
using TellaDor;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

/*
* @file: StatefulGOsService.cs
* @brief: It is used to handle the respawn of gameobjects.
*/
public class StatefulGOsService : IStatefulGOsService
{
    #region IService implementation

    public string                            ServiceName   { get; private set; }
    public bool                              IsServiceReady { get; private set; }
    
    public event ServiceReady                OnServiceReady;

    public event ServiceInitializationFailed OnServiceFailed;
    #endregion
    
    private IVehicleService _vehicleService;

    private List<StatefulGODescriptor> _stateFullGOs;

    [Inject]
    private void ResolveDependencies(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        _vehicleService.OnStartSpawn += HandleOnStartSpawn;
    }

    private void HandleOnStartSpawn()
    {
        // A spawn raised before InitializeInScene or after FinalizeInScene finds no list and does
        // nothing.
        if(_stateFullGOs == null)
            return;
        
        foreach (var stateFullGo in _stateFullGOs)
        {
            stateFullGo.Respawn();
        }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // Only the active objects present at this moment are captured; objects created later are
        // not respawned.
        var sceneStateFullGOs = UnityEngine.Object.FindObjectsOfType<StatefulGODescriptor>();

        _stateFullGOs = new List<StatefulGODescriptor>(sceneStateFullGOs.Length);
        
        for (var i = 0; i < sceneStateFullGOs.Length; i++)
        {
            _stateFullGOs.Add(sceneStateFullGOs[i]);
        }
        
        IsServiceReady = true;
        OnServiceReady?.Invoke(this);
    }

    public void FinalizeInScene()
    {
        _stateFullGOs?.Clear();
        _stateFullGOs = null;
    }

    public void OnExerciseEndInScene()
    {
        if(_vehicleService != null)
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
    }
}
