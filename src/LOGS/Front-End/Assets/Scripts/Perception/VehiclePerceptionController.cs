/*
 * Gathers a vehicle's thirteen serialized sensors behind one perception interface. On injection it
 * either switches itself off, when every sensor checked by IsPerceptionEnabled is disabled, or
 * initializes the consciousness component, the sensors and the sensor list, and subscribes to the
 * orchestrator. Update and FinalizeInScene forward to every listed sensor. Most other members are
 * pass-through properties and events that read from, or attach handlers directly to, one
 * particular sensor.
 */
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Services.Passengers;
using VehicleDynamics;
using UnityEngine;
using System;
using Zenject;

namespace Perception
{
	public class VehiclePerceptionController : MonoBehaviour, IVehiclePerceptionController, IFinalizeInScene
	{
		/// <summary>
		/// Taken from the same GameObject and supplies the stimulus collections the sensors are
		/// initialized with; it is destroyed when perception is switched off.
		/// </summary>
		private ConsciousnessController consciousness;

		#region Sensors
		[SerializeField] private BlindSpotSensor blindSpotSensor;
		[SerializeField] private PrioritySensor prioritySensor;
		[SerializeField] private ParkingSensor parkingSensor;
		[SerializeField] private RoadSensor roadSensor;
		[SerializeField] private ProximitySensor proximitySensor;
		[SerializeField] private ExpansionJointSensor expansionJointSensor;
		[SerializeField] private PowerLineSensor powerLineSensor;
		[SerializeField] private StopTriggerSensor stopTriggerSensor;
		[SerializeField] private BrakingAreaSensor breakAreaSensor;
		[SerializeField] private ConeSensor coneSensor;
		[SerializeField] private BusStopSensor busStopSensor;
		[SerializeField] private CeilingSensor ceilingSensor;
		[SerializeField] private RailwaySensor railwaySensor;
		#endregion

		/// <summary>
		/// Stays null when perception is switched off; that path disables this component and
		/// returns before subscribing to the orchestrator, so Unity's Update and the orchestrator's
		/// FinalizeInScene do not reach it through those routes.
		/// </summary>
		private List<SensorBase> sensorsList;

		public event Action OnConeCollision;

		/// <summary>
		/// Called by Zenject. The consciousness lookup must come first because SwitchOffIfNecessary
		/// destroys that component. consciousness.Init must run before InitSensors because the
		/// sensors are built from the stimulus collections it returns.
		/// </summary>
		[Inject]
		private void Inject(IVehicleService vehicleService, ITrafficService trafficService, IOrchestrator orchestrator)
		{
			consciousness = GetComponent<ConsciousnessController>();
			if (SwitchOffIfNecessary()) return;
			sensorsList = new List<SensorBase>();
			consciousness.Init();
			InitSensors(vehicleService, trafficService);
			LoadSensorsInList();
			
			SubscribeToFlow(orchestrator);
		}

		/// <summary>
		/// This order is the order in which the sensors update each frame and are finalized.
		/// </summary>
		private void LoadSensorsInList()
		{
			sensorsList.Add(blindSpotSensor);
			sensorsList.Add(prioritySensor);
			sensorsList.Add(parkingSensor);
			sensorsList.Add(roadSensor);
			sensorsList.Add(expansionJointSensor);
			sensorsList.Add(proximitySensor);
			sensorsList.Add(powerLineSensor);
			sensorsList.Add(stopTriggerSensor);
			sensorsList.Add(breakAreaSensor);
			sensorsList.Add(coneSensor);
			sensorsList.Add(busStopSensor);
			sensorsList.Add(ceilingSensor);
			sensorsList.Add(railwaySensor);
		}

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeFinalizeInScene(this);
		}
		
		/// <summary>
		/// Returns true when perception was switched off. At that point IsPerceptionEnabled is
		/// false, so enabled becomes false, stopping Unity's Update calls. DestroyImmediate removes
		/// the consciousness component within the same frame rather than at the end of it.
		/// </summary>
		private bool SwitchOffIfNecessary()
		{
			if (IsPerceptionEnabled) return false;
			enabled = IsPerceptionEnabled;
			TransformUtils.DestroyAllChildrens(transform);
			DestroyImmediate(consciousness);
			return true;
		}
		
		/// <summary>
		/// Most sensors share the sight stimuli from consciousness, while road, priority and bus
		/// stop sensors get their own typed collections. The ceiling sensor gets the same object
		/// and Y offset of 3 that the traffic controller uses.
		/// </summary>
		private void InitSensors(IVehicleService vehicleService, ITrafficService trafficService)
		{
			parkingSensor.Init(vehicleService);
			roadSensor.Init(vehicleService, trafficService, consciousness.GetTrafficRoadStimuli());
			prioritySensor.Init(consciousness.GetTrafficSignalStimuli(), consciousness.GetTrafficNodeStimuli(), consciousness.GetTrafficVehicleStimuli());
			blindSpotSensor.Init(consciousness.GetSightStimuli());
			proximitySensor.Init(consciousness.GetSightStimuli());
			expansionJointSensor.Init(consciousness.GetSightStimuli(), vehicleService);
			powerLineSensor.Init(consciousness.GetSightStimuli());
			stopTriggerSensor.Init(consciousness.GetSightStimuli());
			breakAreaSensor.Init(consciousness.GetSightStimuli(), vehicleService);
			coneSensor.Init(consciousness.GetSightStimuli());
			busStopSensor.Init(consciousness.GetBusStopStimuli(), vehicleService);
			ceilingSensor.Init(gameObject, new Vector3(0, 3, 0));
			railwaySensor.Init(consciousness.GetSightStimuli());
			// The cone sensor's event is relayed through ConeCollision instead of being exposed
			// directly, unlike the other sensor events here.
			coneSensor.ConeCollision += ConeCollision;
		}

		public void Update()
		{
			foreach (var sensor in sensorsList)
				sensor.Update();
		}
		
		/// <summary>
		/// The stop trigger sensor is not part of this check, so a vehicle whose only enabled
		/// sensor is the stop trigger is still switched off during injection.
		/// </summary>
		public bool IsPerceptionEnabled => IsBlindSpotSensorEnabled || IsParkingSensorEnabled ||
										IsPrioritySensorEnabled || IsRoadSensorEnabled || IsProximitySensorEnabled ||
										IsExpansionJointSensorEnabled || IsPowerLineSensorEnabled || IsBreakingAreaSensorEnabled || IsConeSensorEnabled 
										|| IsBusStopSensorEnabled || IsCeilingSensorEnabled || IsRailwaySensorEnabled;

		public bool IsBusStopSensorEnabled
		{
			get => busStopSensor.enabled;
			set => busStopSensor.enabled = value;
		}

		public bool IsExpansionJointSensorEnabled
		{
			get => expansionJointSensor.enabled;
			set => expansionJointSensor.enabled = value;
		}

		public bool IsConeSensorEnabled
		{
			get => coneSensor.enabled;
			set => coneSensor.enabled = value;
		}

		public bool IsPowerLineSensorEnabled
		{
			get => powerLineSensor.enabled;
			set => powerLineSensor.enabled = value;
		}

		public bool IsStopTriggerSensorEnabled
		{
			get => stopTriggerSensor.enabled;
			set => stopTriggerSensor.enabled = value;
		}

		public bool IsProximitySensorEnabled
		{
			get => proximitySensor.enabled;
			set => proximitySensor.enabled = value;
		}

		public bool IsBlindSpotSensorEnabled
		{
			get => blindSpotSensor.enabled;
			set => blindSpotSensor.enabled = value;
		}

		public bool IsBreakingAreaSensorEnabled
		{
			get => breakAreaSensor.enabled;
			set => breakAreaSensor.enabled = value;
		}

		public bool IsCeilingSensorEnabled
		{
			get => ceilingSensor.enabled;
			set => ceilingSensor.enabled = value;
		}

		public bool IsRailwaySensorEnabled
		{
			get => railwaySensor.enabled;
			set => railwaySensor.enabled = value;
		}

		public bool IsEntityInBlindSpot => blindSpotSensor.detectedEntity;
		public bool IsEntityInBlindSpotOnTheLeft => blindSpotSensor.detectedOnTheLeft;
		public bool IsEntityInBlindSpotOnTheRight => blindSpotSensor.detectedOnTheRight;


		// Priority
		public bool IsPrioritySensorEnabled => prioritySensor.enabled;
		public bool HasStop => prioritySensor.detectedStop;
		public PrioritySignalStimulus.IntersectionStatus CurrentStopStatus => prioritySensor.detectedStopStatus;
		public bool HasTrafficLight => prioritySensor.detectedTrafficLight;
		public TSTrafficLight.LightType TrafficLightColor => prioritySensor.detectedTrafficLightColor;
		public PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus => prioritySensor.detectedTrafficLightStatus;
		public bool HasRailway => prioritySensor.detectedRailwayStop;
		public bool HasSteppedOnReservedNode => prioritySensor.detectedVehicleReservedNode;
		public bool HasSteppedOnPedestrianCrossing => prioritySensor.detectedPedestrianReservedNode;
		public bool HasEmergencyVehicleBehind => prioritySensor.isEmergencyVehicleBehind;
		public float EmergencyVehicleDistance => prioritySensor.emergencyVehicleDistance;

		// Road
		public bool IsRoadSensorEnabled => roadSensor.enabled;
		public bool IsInCorrectLane => roadSensor.correctLane;

		// Parking
		public bool IsParkingSensorEnabled
		{
			get => parkingSensor.enabled;
			set => parkingSensor.enabled = value;
		}
		/// <summary>
		/// Handlers are stored on the parking sensor's delegate; this controller keeps no
		/// subscriber list of its own.
		/// </summary>
		public event Action<bool> OnParkingSensorActivated
		{
			add => parkingSensor.onActivation += value;
			remove => parkingSensor.onActivation -= value;
		}
		public bool IsParkingSensorActivated => parkingSensor.isActivated;
		public bool IsEntityInParkingSensor => parkingSensor.isEntity;
		public float LeftDistanceDetectedInParkingSensor => parkingSensor.minDistanceLeft;
		public float RightDistanceDetectedInParkingSensor => parkingSensor.minDistanceRight;
		public float DistanceDetectedInParkingSensor => parkingSensor.minDistance;
		public float RelativeDistanceDetectedInParkingSensor => parkingSensor.relativeDistance;
		public int ParkingSensorDistanceComparer => parkingSensor.leftRightComparer;

		// Road New
		public bool IsDrivingInOppositeDirection => roadSensor.isDrivingInOppositeDirection;
		public bool changeToLeftLane => roadSensor.changeToLeftLane;
		public bool changeToRightLane => roadSensor.changeToRightLane;
		public bool startCrossing => roadSensor.startCrossing;
		public bool isOnABridge => roadSensor.isBridge;

		// ExpansionJoint
		public bool HasExpansionJointEntities => expansionJointSensor.ExpasionJointDetected;

		/// <summary>
		/// Raises OnConeCollision only when ObjectUtil.IsNotNull reports it as set.
		/// </summary>
		private void ConeCollision()
		{
			if (ObjectUtil.IsNotNull(OnConeCollision)) OnConeCollision();
		}

		public bool HasPowerLineEntities => powerLineSensor.PowerLineDetected;

		public event Action OnStopTriggerEnterFromRightAngle
		{
			add => stopTriggerSensor.onStopTriggerEnterFromRightAngle += value;
			remove => stopTriggerSensor.onStopTriggerEnterFromRightAngle -= value;
		}

		public event Action OnStopTriggerExit
		{
			add => stopTriggerSensor.onStopTriggerExit += value;
			remove => stopTriggerSensor.onStopTriggerExit -= value;
		}
		public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset = 0f)
			=> proximitySensor.HasEntitiesOfTypesAround(entityTag, angle, distanceFromRight, distanceFromLeft, offset);

		/// <summary>
		/// Distances are measured against this vehicle's transform, which is passed along with the
		/// caller's arguments.
		/// </summary>
		public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset, float entityOffset)
		{
			return proximitySensor.HasEntitiesOfTypesInLowerDistance(entityTag, distance, offset, transform, entityOffset);
		}

		public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset, float entityOffset, string layer)
		{
			// Unlike the two queries above, this one returns false instead of calling through when
			// the proximity sensor reference is missing.
			if (ObjectUtil.IsNull(proximitySensor)) return false;
			return proximitySensor.HasEntitiesOfTypesInLowerDistanceInLayer(entityTag, distance, offset, transform, entityOffset, layer);
		}

		/// <summary>
		/// Exposed under a different name: subscribers actually receive the braking area sensor's
		/// OnVehicleDecelerating notifications.
		/// </summary>
		public event Action<bool> OnEmergencyArea
		{
			add => breakAreaSensor.OnVehicleDecelerating += value;
			remove => breakAreaSensor.OnVehicleDecelerating -= value;
		}

		public event Action<bool> OnExpansionJointSensorActivated
		{
			add => expansionJointSensor.OnActivation += value;
			remove => expansionJointSensor.OnActivation -= value;
		}

		public event Action<bool> OnBladeDraggingActivated
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Invoked by the orchestrator after the subscription made during injection, and passed on
		/// to each sensor in list order.
		/// </summary>
		public void FinalizeInScene()
		{
			foreach (var sensor in sensorsList)
				sensor.FinalizeInScene();
		}

		public event Action<BusStopPassengersDescriptor> OnBusStopNearby
		{
			add => busStopSensor.OnBusStopNearby += value;
			remove => busStopSensor.OnBusStopNearby -= value;
		}
		
		public event Action<BusStopPassengersDescriptor> OnBusStopDetected
		{
			add => busStopSensor.OnBusStopDetected += value;
			remove => busStopSensor.OnBusStopDetected -= value;
		}
		
		public event Action<BusStopPassengersDescriptor> OnBusStopMissing
		{
			add => busStopSensor.OnBusStopMissing += value;
			remove => busStopSensor.OnBusStopMissing -= value;
		}
		
		public event Action<BusStopPassengersDescriptor> OnBusStopEnter
		{
			add => busStopSensor.OnBusStopEnter += value;
			remove => busStopSensor.OnBusStopEnter -= value;
		}

		/// <summary>
		/// Explicit interface implementation, so it can be read only through an
		/// IVehiclePerceptionController reference.
		/// </summary>
		bool IVehiclePerceptionController.HasBusStopEntities => busStopSensor.BusStopDetected;

		/// <summary>
		/// Calls GetNextBusStop on every read rather than caching a result.
		/// </summary>
		public BusStopPassengersDescriptor GetNextBusStopEntity => busStopSensor.GetNextBusStop();

		/// <summary>
		/// Forwards to this vehicle's own ceiling sensor in the same way the traffic controller
		/// does for its sensor.
		/// </summary>
		public event Action<bool> OnCeilingChanged
		{
			add => ceilingSensor.onCeilingChanged += value;
			remove => ceilingSensor.onCeilingChanged -= value;
		}

		public bool IsRoofed => ceilingSensor.IsIn;

		/// <summary>
		/// Comes from the railway sensor, while HasRailway comes from the priority sensor's railway
		/// stop flag; the two can differ.
		/// </summary>
		public bool InARailway => railwaySensor.RailwayDetected;
	}
}
