using DG.Tweening.Plugins.Core.PathCore;
using Perception.Sensor;
using Perception.Stimulus;
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IVehiclePerceptionController: the public surface of VehiclePerceptionController, which implements it.
namespace Perception
{
    public interface IVehiclePerceptionController
    {
        event Action OnConeCollision;
        void SubscribeToFlow(IOrchestrator orchestrator);
        bool IsPerceptionEnabled { get; }
        bool IsBusStopSensorEnabled { get; set; }
        bool IsExpansionJointSensorEnabled { get; set; }
        bool IsConeSensorEnabled { get; set; }
        bool IsPowerLineSensorEnabled { get; set; }
        bool IsStopTriggerSensorEnabled { get; set; }
        bool IsProximitySensorEnabled { get; set; }
        bool IsBlindSpotSensorEnabled { get; set; }
        bool IsBreakingAreaSensorEnabled { get; set; }
        bool IsCeilingSensorEnabled { get; set; }
        bool IsRailwaySensorEnabled { get; set; }
        bool IsEntityInBlindSpot { get; }
        bool IsEntityInBlindSpotOnTheLeft { get; }
        bool IsEntityInBlindSpotOnTheRight { get; }
        bool IsPrioritySensorEnabled { get; }
        bool HasStop { get; }
        PrioritySignalStimulus.IntersectionStatus CurrentStopStatus { get; }
        bool HasTrafficLight { get; }
        TSTrafficLight.LightType TrafficLightColor { get; }
        PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus { get; }
        bool HasRailway { get; }
        bool HasSteppedOnReservedNode { get; }
        bool HasSteppedOnPedestrianCrossing { get; }
        bool HasEmergencyVehicleBehind { get; }
        float EmergencyVehicleDistance { get; }
        bool IsRoadSensorEnabled { get; }
        bool IsInCorrectLane { get; }
        bool IsParkingSensorEnabled { get; set; }
        event Action<bool> OnParkingSensorActivated;
        bool IsParkingSensorActivated { get; }
        bool IsEntityInParkingSensor { get; }
        float LeftDistanceDetectedInParkingSensor { get; }
        float RightDistanceDetectedInParkingSensor { get; }
        float DistanceDetectedInParkingSensor { get; }
        float RelativeDistanceDetectedInParkingSensor { get; }
        int ParkingSensorDistanceComparer { get; }
        bool IsDrivingInOppositeDirection { get; }
        bool changeToLeftLane { get; }
        bool changeToRightLane { get; }
        bool startCrossing { get; }
        bool isOnABridge { get; }
        bool HasExpansionJointEntities { get; }
        bool HasPowerLineEntities { get; }
        event Action OnStopTriggerEnterFromRightAngle;
        event Action OnStopTriggerExit;
        bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0f);
        bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, float entityOffset);
        bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer);
        event Action<bool> OnEmergencyArea;
        event Action<bool> OnExpansionJointSensorActivated;
        event Action<bool> OnBladeDraggingActivated;
        void FinalizeInScene();
        event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        event Action<BusStopPassengersDescriptor> OnBusStopDetected;
        event Action<BusStopPassengersDescriptor> OnBusStopMissing;
        event Action<BusStopPassengersDescriptor> OnBusStopEnter;
        BusStopPassengersDescriptor GetNextBusStopEntity { get; }
        event Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
        bool InARailway { get; }
        bool HasBusStopEntities { get; }
    }
}
