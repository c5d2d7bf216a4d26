using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using VehicleBehavior;
using VehicleFactory;
using Zenject;

// The project's ITrafficService: the public surface of TrafficService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface ITrafficService : ISceneService
    {
        SMKTrafficSpawner TrafficSpawner { get; }
        VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set; }
        float TrafficIntensity { get; set; }
        event Action OnSpawnBrokenCar;
        event Action<TVehicleType> OnVehicledSpawned;
        event Action<float> OnTrafficIntensityChanged;
        event Action OnTrafficCleared;
        event Action OnCrossingEntityCleared;
        event Action<TCrossingEntityType> OnCrossingEntitySpawned;
        event Action OnSpawnAccident;
        event Action<TSLaneInfo> OnUserLaneChange;
        event Action<TSLaneInfo, int> OnUserStopSpot;
        event Action<TSLaneInfo, int> OnUserStopNextNodeEnter;
        event Action<TSTrafficLight, int> OnUserTrafficLightEnter;
        event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;
        event Action<TSLaneInfo, int> OnReservedNodeStep;
        event Action<TSLaneInfo, int> OnUserYieldSpot;
        event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;
        event Action<TSPoints> PlacedInPriorityNode;
        event Action<TSPoints> StopWatched;
        event Action<TSPoints> StopCrossed;
        event Action<TSPoints> StopFinished;
        event Action<TSTrafficLight> TrafficLightWatched;
        event Action<TSTrafficLight> TrafficLightCrossed;
        event Action<TSTrafficLight> TrafficLightFinished;
        event Action<LaneInfo> NewNodeReached;
        event Action<LaneInfo> UpdatedLaneInfo;
        event Action<VehicleAroundEventsArg> VehicleBehind;
        event Action OnVehicleOvertakingSpawned;
        bool TrafficIntensityLocked { get; set; }
        void ClearTraffic();
        void ClearCrossingEntities();
        void SpawnAccidentByDifficulty(TDifficulty diff);
        void SpawnAccidentByDistance(float distance);
        void SpawnBrokenCarByDifficulty(TDifficulty diff);
        void SpawnBrokenCarByDistance(float distance);
        void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f);
        void SpawnTrainInLevelCrossing();
        void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f);
        void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy);
        LaneInfo CurrentLaneInfo();
        void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation);
        float GetUserLaneSpeed();
        TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane);
        void SpawnVehicleForOvertaking(float distance = 10f);
        void SpawnSlowVehicle(float distance = 10f);
        IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id id, int laneindex, CoroutineResult<TSTrafficAI> output);
        IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id id, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output);
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex);
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity);
        void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex);
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity);
        void ReleaseTrafficEntity(TSTrafficAI entity);
    }
}
