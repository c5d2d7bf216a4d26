/*
 * Tracks the bus stops in the scene for the main vehicle's passenger service and keeps one
 * selected stop. Init finds every BusStopPassengersDescriptor, adds trigger volumes sized from the
 * vehicle, and subscribes to the vehicle perception events, while Finish releases passengers and
 * unsubscribes. Perception events keep the list of detected stops and the availability flag up to
 * date. OnUpdate polls perception each frame and, when it reports a new next stop, selects it and
 * forwards it to the optional passengers manager and to OnBusStopSelected listeners. Stop requests
 * and their queries are handed on to the passengers manager.
 */
using Perception;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers.Managers
{
	public class BusStopManager : MonoBehaviour, IBusStopManager, IPassengersServiceManager, IPassengersServiceUpdateManager	{
		
		
		private Perception.IVehiclePerceptionController _vehiclePerception;
		[Inject] private VehicleDynamics.IVehicleService _vehicleService;
		[InjectOptional] private IPassengerFactoryService _passengerFactoryService;
		[InjectOptional] private IBusStopPassengersManager passengersManager;
		[InjectOptional] private IBusPassengers busPassengers;

		/// <summary>
		/// True only when bus passengers were injected and at least one of them has asked to stop.
		/// </summary>
		bool BusRequest{get{return busPassengers != null && busPassengers.AnyStopRequest();}}
		
		private BusStopPassengersDescriptor[] _busStops;
		/// <summary>
		/// Set by any detection and cleared when perception or the detected list runs out of stops;
		/// it gates the per-frame stop selection.
		/// </summary>
		private bool _busStopsAvailable;
		private BusStopPassengersDescriptor busStopSelected;
		/// <summary>
		/// Stops currently detected by perception, each held at most once; null before Init reaches
		/// its subscription branch and after Finish.
		/// </summary>
		private List<BusStopPassengersDescriptor> _busStopsInitialized;

		public event Action<BusStopPassengersDescriptor> OnBusStopSelected;
		public event Action<BusStopPassengersDescriptor> OnBusStopNearby;
		
		public void Init()
		{
			FindAllBusStops();
			if (_busStops == null || _busStops.Length == 0)
			{
				// With no stops the component removes itself, so nothing is subscribed and Finish
				// later skips unsubscribing because the detected list stays null.
				Destroy(this);
			}	
			else
			{
				SubscribeToPerception();
				_busStopsInitialized = new List<BusStopPassengersDescriptor>();
				CreateBusStopBounds();
				CheckBusStopPassengers();
				
				if(passengersManager != null)
					passengersManager.Init(_busStops);
			}
				
		}

		private void CheckBusStopPassengers()
		{
			foreach (var busStop in _busStops)
			{
				if (busStop.boardPassengers.Count < 1)
					Debug.LogError("Bus stop with undefined positions for board passengers");
				if (busStop.unboardPassengers.Count < 1)
					Debug.LogError("Bus stop with undefined positions for unboard passengers");
			}

		
		}

		/// <summary>
		/// For each boarding spot that has children, only the first child's descriptor is passed to
		/// the factory service for destruction.
		/// </summary>
		private void DestroyPassengers()
		{
			foreach(var stop in _busStops)
			{
				foreach (var spot in stop.boardPassengers)
				{
					if(spot.transform.childCount > 0)
						_passengerFactoryService.DestroyPassenger(spot.transform.GetChild(0).GetComponentInChildren<PassengerDescriptor>());
				}
			}
		}

		private void SubscribeToPerception()
		{
			_vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
			_vehiclePerception.OnBusStopDetected += OnBusStopDetected;
			_vehiclePerception.OnBusStopMissing += OnBusStopMissing;
			_vehiclePerception.OnBusStopNearby += HandleBusStopNearby;
		}

		private void UnsubscribeToPerception()
		{
			_vehiclePerception.OnBusStopDetected -= OnBusStopDetected;
			_vehiclePerception.OnBusStopMissing -= OnBusStopMissing;
			_vehiclePerception.OnBusStopNearby -= HandleBusStopNearby;
		}

		private void FindAllBusStops()
		{
			_busStops = FindObjectsOfType<BusStopPassengersDescriptor>();
		}

		private void CreateBusStopBounds()
		{
			var size = _vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Size;

			foreach (var busStopPassengersDescriptor in _busStops)
			{
				var boxCollider = busStopPassengersDescriptor.busStopCollider.gameObject.AddComponent<BoxCollider>();
				boxCollider.size = size + busStopPassengersDescriptor.marginBusStopArea;
				// Shifts the box so it extends from the collider origin toward negative x and z
				// and positive y; e.g. a summed size of (2, 3, 10) gives center (-1, 1.5, -5).
				boxCollider.center = new Vector3(boxCollider.size.x * -1 / 2, boxCollider.size.y / 2, boxCollider.size.z * -1 / 2);
				boxCollider.isTrigger = true;
				var busStopTag = busStopPassengersDescriptor.busStopCollider.gameObject.AddComponent<MultiTag>();
				busStopTag.AddTag(Tags.BusStop);
				busStopPassengersDescriptor.busStopCollider.gameObject.layer = LayerMask.NameToLayer("P_Obstacle");
				busStopPassengersDescriptor.busStopCollider.gameObject.AddComponent<RigidBodyObservable>();
				// The bounds use the collider's local center and size, not world coordinates.
				busStopPassengersDescriptor.busStopBounds = new Bounds(boxCollider.center,boxCollider.size);

				// An optional first child is scaled to the box size so it matches the trigger
				// volume.
				if(busStopPassengersDescriptor.busStopCollider.childCount>0)
					busStopPassengersDescriptor.busStopCollider.GetChild(0).transform.localScale = boxCollider.size;
			}
		}

		public void OnUpdate()
		{
			CheckUnboarRequested();
			CheckBoardRequested();
		}

		private void CheckBoardRequested()
		{
			if(!_busStopsAvailable)
				return;

			CheckNextStop();
		}

		private void CheckNextStop()
		{
			var nextStopDetected = _vehiclePerception.GetNextBusStopEntity;
			// The selection only moves to a different non-null stop; a null report leaves the
			// current selection in place.
			if(busStopSelected != nextStopDetected && nextStopDetected != null)
			{
				SelectNextBusStop();
			}
		}

		private void UpdatePassengerStatusBusStopMissing(BusStopPassengersDescriptor busStopMissing)
		{
			if (_busStopsInitialized.Contains(busStopMissing))
			{
				_busStopsInitialized.Remove(busStopMissing);
			}

			// Removing a stop that was never detected changes nothing, but an empty list still
			// turns availability off.
			if (_busStopsInitialized.Count < 1)
				_busStopsAvailable = false;
		}

		private void CheckUnboarRequested()
		{
			// Besides availability, this path needs a pending stop request from the bus
			// passengers.
			if(!BusRequest || !_busStopsAvailable)
				return;
			
			CheckNextStop();
		}

		private void SelectNextBusStop()
		{
			busStopSelected = _vehiclePerception.GetNextBusStopEntity;
			if (passengersManager != null)
				passengersManager.SelectBusStop(busStopSelected);

			if (OnBusStopSelected != null)
				OnBusStopSelected.Invoke(busStopSelected);
		}

		private void OnBusStopMissing(PassengersDescriptor busStop)
		{
			// The selection is forgotten only when the missing stop is the selected one, so
			// CheckNextStop can pick the next stop.
			if(busStop == busStopSelected && busStopSelected != null){
				busStopSelected = null;
				if (passengersManager != null) passengersManager.ForgetBusStop();
			}
			if(!_vehiclePerception.HasBusStopEntities)
			{
				_busStopsAvailable = false;
			}

			// A descriptor that is not a BusStopPassengersDescriptor becomes null here, which
			// matches nothing in the list but still runs the emptiness check.
			UpdatePassengerStatusBusStopMissing(busStop as BusStopPassengersDescriptor);
		}

		private void OnBusStopDetected(BusStopPassengersDescriptor busStop)
		{
			_busStopsAvailable = true;
			if (!_busStopsInitialized.Contains(busStop))
			{
				_busStopsInitialized.Add(busStop);
			}
		}

		private void HandleBusStopNearby(BusStopPassengersDescriptor busStop){

			// The passengers manager hears about every nearby stop, while OnBusStopNearby
			// listeners hear only about the selected one.
			if (passengersManager != null) passengersManager.Near(busStop);

			if(busStop != busStopSelected)
				return;

			if(ObjectUtil.IsNotNull(OnBusStopNearby))
				OnBusStopNearby.Invoke(busStop);
		}

		public BusStopPassengersDescriptor GetNextBusStop()
		{
			return busStopSelected;
		}

		public void BoardPassengersRequest(PassengerType passengerType)
		{
			passengersManager.RequestStop(passengerType);
		}

		public bool IsUploadRequested(PassengerType type)
		{
			return passengersManager.IsStopRequested(type);
		}

		public void ReleaseAllRequests()
		{
			passengersManager.ClearRequest(PassengerType.Common);
			passengersManager.ClearRequest(PassengerType.Handicapped);
			// The selected stop is dropped from the detected list but stays selected; if it was
			// the last one, availability turns off until a new detection.
			if(ObjectUtil.IsNotNull(busStopSelected))
				UpdatePassengerStatusBusStopMissing(busStopSelected);
		}

		public void Finish()
		{
			// Passengers still on boarding spots are destroyed only when a factory service was
			// injected.
			if(_passengerFactoryService != null)
				DestroyPassengers();
			
			_busStops = null;

			// A null list means Init never subscribed, so unsubscribing is skipped.
			if(_busStopsInitialized == null)
				return;

			UnsubscribeToPerception();
			_busStopsInitialized.Clear();
			_busStopsInitialized = null;
		}
	}
}
