/*
 * Scene service that owns one TrafficVehicleFactory and the serialized list of vehicle piece
 * collections, and builds vehicles on request by Id. InitializeInScene rejects a second instance;
 * otherwise it creates the factory and reports ready or failed from OnFactoryLoaded, depending on
 * the factory's readiness. Create looks up the matching collection and delegates to the factory.
 * FinalizeInScene disposes every collection and drops the list, after which Create must not be
 * called.
 */
using TellaDor;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class TrafficVehicleFactoryService : MonoService, VehicleFactory.ITrafficVehicleFactoryService
{
    [Inject] private IGameObjectCreationService _gameObjectCreationService;
    [Inject] private DiContainer _container;

    private TrafficVehicleFactory _trafficVehicleFactory;
    public TrafficVehicleFactory TrafficVehicleFactory { get => _trafficVehicleFactory; }

    [SerializeField] private List<TrafficVehiclePieceCollection> _trafficvehicles;

    #region ILifeCycle Interface
    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // A duplicate instance fails with a mild error and leaves the factory unbuilt.
        if (CheckInstance())
        {
            if (OnServiceFailed != null)
                OnServiceFailed(this, (int)EServiceInitializationResult.ErrorDuplicatedService, (int)ErrorSeverity.Mild,
                    string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }

        _trafficVehicleFactory = new TrafficVehicleFactory(_gameObjectCreationService, _container);
        _trafficVehicleFactory.Setup(_gameObjectCreationService, OnFactoryLoaded);
    }

    public void OnExerciseEndInScene()
    {
        // Marks the service ready at the end of an exercise without rechecking the factory.
        IsServiceReady = true;
    }

    public void FinalizeInScene()
    {
        foreach (var vehicle in _trafficvehicles)
        {
            vehicle.Dispose();
        }
        _trafficvehicles.Clear();
        // The list becomes null, so a later Create would throw during the lookup.
        _trafficvehicles = null;
    }

    #endregion

    public void Create(VehicleFactory.TrafficVehicleInfo.Id vehicleId, Action<GameObject> onVehicleCreated)
    {
        TrafficVehiclePieceCollection vehicle = _trafficvehicles.FirstOrDefault(item => item.Id == vehicleId);

        // An unknown Id falls back to the first collection after an error is logged. This needs a
        // non-empty list, because an empty list throws at index 0.
        if (ObjectUtil.IsNull(vehicle))
        {
            var errorMessage = "Vehicle " + vehicleId + " not found in traffic vehicle factory";
            logger.LogError(this.ServiceName, errorMessage + " Loading Default Vehicle!");
            vehicle = _trafficvehicles[0];
        }
        _trafficVehicleFactory.Create(vehicle, onVehicleCreated);
    }

    private void OnFactoryLoaded(VehicleFactory.BaseTrafficVehicleFactory vehicleFactory)
    {
        // Readiness is judged by the factory's IsReady, not merely by this callback having run.
        if (_trafficVehicleFactory.IsReady())
        {
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }
        else
        {
            IsServiceReady = false;
            if (OnServiceFailed != null)
            {
                OnServiceFailed(
                    this,
                    (int)TrafficVehicleFactoryServiceErrors.TrafficVehiclesInstanceFailed,
                    (int)ErrorSeverity.Mild,
                    "TrafficVehicles Database error found. It could not find the necessary vehicles"
                    );
            }
        }
    }
}
