/*
 * Implements ITrafficService without running any traffic: it reports ready at once and answers two
 * lane queries with fixed values. Most operations throw NotImplementedException, and three events
 * reject any subscription. Only the properties, the plain events, the lane queries and the scene
 * lifecycle methods can be used without an exception.
 */
using TellaDor;
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using static TellaDor.Services.TrafficService;



public class FakeTrafficService : ITrafficService
{
    /// <summary>
    /// Adding or removing a handler throws NotSupportedException, so even subscribing during setup
    /// fails.
    /// </summary>
    public event System.Action OnTrafficCleared
    {
        add    { throw new NotSupportedException(); }
        remove { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Uses the same throwing accessors as OnTrafficCleared.
    /// </summary>
    public event System.Action OnCrossingEntityCleared
    {
        add    { throw new NotSupportedException(); }
        remove { throw new NotSupportedException(); }
    }

    /// <summary>
    /// The field-like events from here on accept handlers, but nothing in this class raises them.
    /// </summary>
    public event System.Action<TellaDor.Services.TCrossingEntityType> OnCrossingEntitySpawned;

    public event System.Action OnSpawnAccident;

    public event System.Action OnSpawnBrokenCar;

    public event System.Action<TellaDor.Services.TVehicleType> OnVehicledSpawned;

    public event System.Action<float> OnTrafficIntensityChanged;

    public event System.Action<TSLaneInfo> OnUserLaneChange;

    public event System.Action<TSLaneInfo, int> OnUserStopSpot;

    public event System.Action<TSLaneInfo, int> OnUserStopNextNodeEnter;

    public event System.Action<TSTrafficLight, int> OnUserTrafficLightEnter;

    public event System.Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;

    public event System.Action<TSLaneInfo, int> OnReservedNodeStep;

    public event System.Action<TSLaneInfo, int> OnUserYieldSpot;

    public event System.Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;

    public event System.Action<TSPoints> PlacedInPriorityNode;

    public event System.Action<TSPoints> StopWatched;

    public event System.Action<TSPoints> StopCrossed;

    public event System.Action<TSPoints> StopFinished;

    public event System.Action<TSTrafficLight> TrafficLightWatched;

    public event System.Action<TSTrafficLight> TrafficLightCrossed;

    public event System.Action<TSTrafficLight> TrafficLightFinished;

    public event System.Action<LaneInfo> NewNodeReached;

    public event System.Action<VehicleAroundEventsArg> VehicleBehind;

    /// <summary>
    /// Both properties can be set but have no effect, since no method reads the lock or the
    /// intensity.
    /// </summary>
    public bool TrafficIntensityLocked { get; set; }

    public float TrafficIntensity { get; set; }

    /// <summary>
    /// Throws rather than writing TrafficIntensity, which only the property setter changes.
    /// </summary>
    public void SetTrafficIntensity(float intensity)
    {
        throw new System.NotImplementedException();
    }

    public void ClearTraffic()
    {
        throw new System.NotImplementedException();
    }

    public void ClearCrossingEntities()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Fixed at 0 whatever lane the user is on.
    /// </summary>
    public float GetUserLaneSpeed()
    {
        return 0;
    }

    public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Throws before assigning the out entity, so a caller receives no entity.
    /// </summary>
    public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex,
        int pointIndex, out TSTrafficAI entity)
    {
        throw new NotImplementedException();
    }

    public event Action<LaneInfo> UpdatedLaneInfo;
    public event Action OnVehicleOvertakingSpawned;

    public void SpawnAccidentByDistance(float distance)
    {
        throw new NotImplementedException();
    }

    public void SpawnBrokenCarByDistance(float distance)
    {
        throw new NotImplementedException();
    }

    public void SpawnAccidentByDifficulty(TDifficulty diff)
    {
        throw new NotImplementedException();
    }

    public void SpawnBrokenCarByDifficulty(TDifficulty diff)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Throws before setting position and rotation, so no nullable result reaches the caller.
    /// </summary>
    public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The defaults of car and 50 exist only in the signature; the call throws whatever arguments
    /// are passed.
    /// </summary>
    public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 50)
    {
        throw new NotImplementedException();
    }

    public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian,
        float distance = 50)
    {
        throw new NotImplementedException();
    }

    public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian,
        TDifficulty diff = TDifficulty.Easy)
    {
        throw new NotImplementedException();
    }



    public void SpawnTrafficEntity (TSLaneInfo.VehicleType trafficentityType, int laneindex) {
        throw new NotImplementedException();
    }

    public void SpawnTrafficEntity (TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity) {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Throws on the call itself, not on the first MoveNext, because the method contains no yield
    /// and so is not an iterator; output is never filled.
    /// </summary>
    public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity (VehicleFactory.TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output) {
        throw new NotImplementedException();
    }

    public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity(VehicleFactory.TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output) {
        throw new System.NotImplementedException();
    }

    public void ReleaseTrafficEntity(TSTrafficAI entity)
    {
        throw new System.NotImplementedException();
    }

    public void SpawnSlowVehicle(float obstacleDistance)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The private setter is never called here, so TrafficSpawner stays null.
    /// </summary>
    public SMKTrafficSpawner TrafficSpawner { get; private set; }
    public VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set;}

    /// <summary>
    /// Throws instead of returning false, so a caller cannot treat it as a failed spawn.
    /// </summary>
    public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Always null, so callers get no connector for any pair of lanes.
    /// </summary>
    public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
    {
        return null;
    }

    public LaneInfo CurrentLaneInfo()
    {
        throw new System.NotImplementedException();
    }

    public void SpawnTrainInLevelCrossing()
    {
        throw new System.NotImplementedException();
    }

    public void SpawnVehicleForOvertaking(float obstacleDistance)
    {
        throw new NotImplementedException();
    }

    #region ISceneService implementation

    /// <summary>
    /// Fixed name and readiness; IsServiceReady is true even before InitializeInScene runs.
    /// </summary>
    public string                            ServiceName       => "FakeTrafficService";
    public bool                              IsServiceReady    => true;
    public event ServiceReady                OnServiceReady;
    /// <summary>
    /// Unlike OnServiceReady, adding a failure handler throws NotSupportedException.
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed
    {
        add    { throw new NotSupportedException(); }
        remove { throw new NotSupportedException(); }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // Raises OnServiceReady synchronously with this instance and ignores the configuration;
        // handlers added after this call never receive it.
        OnServiceReady?.Invoke(this);
    }


    /// <summary>
    /// Nothing to release, because no traffic or subscriptions are ever created.
    /// </summary>
    public void OnExerciseEndInScene() { }
	
    public void FinalizeInScene() { }

    #endregion
}
