/*
 * Holds a passenger's configuration: type, localization, gender, clothing pieces, rain extras and
 * walk-type count. Services are injected into it. Init records the type and subscribes to the
 * vehicle service's spawn-completed event. When that fires, a passenger with a wheelchair
 * reapplies its last pose through its animation controller.
 */
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services.EnvironmentService;
using Object = System.Object;

namespace TellaDor.Services.Passengers
{
	public class PassengerDescriptor : MonoBehaviour
	{
		[SerializeField]
		public PassengerType _passengerType;

		[SerializeField]
		public LocalizationType _localizationType;

		[SerializeField]
		public GenderType _genderType;

		[SerializeField]
		public GameObject _rainExtras;

		[SerializeField]
		public PieceDescriptor[] _hairs;

		[SerializeField]
		public PieceDescriptor[] _shirts;

		/// <summary>
		/// Read by PassengerAnimationController as the upper bound when it picks a random WalkType.
		/// </summary>
		[SerializeField]
		public int _walkTypes;
		
		[Inject] private IEnvironmentService environmentService;

		public PassengerAnimationController Animation { get; set; }
		[Inject] private VehicleDynamics.IVehicleService _vehicleService;
		public GameObject WheelChair;
		/// <summary>
		/// Set only by Init, so OnDestroy unsubscribes only instances that actually subscribed.
		/// </summary>
		private bool initialized = false;

		public void Init(PassengerType passengerType)
		{
			_passengerType = passengerType;
			_vehicleService.OnCompletedSpawn += _vehicleService_OnCompletedSpawn;
			initialized = true;
		}

		private void _vehicleService_OnCompletedSpawn()
		{
			if(WheelChair != null)
				Animation.SetLastPose();
		}

		private void OnDestroy()
		{
			if (initialized)
				_vehicleService.OnCompletedSpawn -= _vehicleService_OnCompletedSpawn;
		}
	}
}
