/*
 * Tracks the passengers waiting at each bus stop and routes commands to whichever stop is
 * currently selected. Init builds one IBusStopPassengers per descriptor through the injected
 * factory, so Inject must run first. Stop requests and near notices that arrive while no stop is
 * selected are buffered and replayed by SelectBusStop. ForgetBusStop copies the outgoing stop's
 * requests back into that buffer, so they carry over to the next stop. Events from the selected
 * stop are re-raised as this manager's own events, and Finish disposes every stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
	public class BusStopPassengersManager : MonoBehaviour, IBusStopPassengersManager, Managers.IPassengersServiceManager
	{
		public event Action<PassengerType> OnBoardingStart;
		public event Action<PassengerType> OnBoardingCompleted;
		public event Action<IPassenger> OnAddPassenger;
		/// <summary>
		/// Filled by Init, which throws on a duplicate descriptor; SelectBusStop and Near throw on
		/// a descriptor Init was not given, as the Dictionary indexer does.
		/// </summary>
		private	Dictionary<BusStopPassengersDescriptor, IBusStopPassengers> busStopPassengers;
		private IPassengerFactoryService factory;
		/// <summary>
		/// Buffered stop requests per passenger type, used only while SelectedStop is null.
		/// </summary>
		private bool requestStopCommonDirty = false;
		private bool requestStopHandicappedDirty = false;
		private HashSet<BusStopPassengersDescriptor> nearBusStopDirty;

		[Inject]
		void Inject(IPassengerFactoryService factory)
		{
			this.factory = factory;
		}

		public void Init(IEnumerable<BusStopPassengersDescriptor> busStops)
		{
			busStopPassengers = new Dictionary<BusStopPassengersDescriptor, IBusStopPassengers>();

			foreach (var descriptor in busStops)
			{
				busStopPassengers.Add(descriptor, BusStopPassengers.Create(factory, descriptor));
			}

			nearBusStopDirty = new HashSet<BusStopPassengersDescriptor>();
		}


		public IBusStopPassengers SelectedStop { get; private set; }

		public void SelectBusStop(BusStopPassengersDescriptor busStop)
		{
			SelectedStop = busStopPassengers[busStop];

			// A buffered near notice counts only for the stop now selected; the whole set is
			// cleared, so notices for other stops are dropped.
			if (nearBusStopDirty.Contains(busStop))
			{
				SelectedStop.SetNear();
				nearBusStopDirty.Clear();
			}

			if (requestStopCommonDirty)
			{
				SelectedStop.RequestStop(PassengerType.Common);
				requestStopCommonDirty = false;
			}

			if (requestStopHandicappedDirty)
			{
				SelectedStop.RequestStop(PassengerType.Handicapped);
				requestStopHandicappedDirty = false;
			}
			
			SubscribeToTransferEvents();
		}

		public void ForgetBusStop()
		{
			// Carries the stop's requests over: a Common request at stop A sets
			// requestStopCommonDirty, and selecting stop B then replays it there.
			requestStopCommonDirty = SelectedStop.IsStopRequested(PassengerType.Common);
			requestStopHandicappedDirty = SelectedStop.IsStopRequested(PassengerType.Handicapped);
 
			// Unsubscribe before clearing SelectedStop, or the old stop would keep raising this
			// manager's events.
			UnsubscribeToTransferEvents();
			SelectedStop.BecomeInvisible();
			SelectedStop = null;

			nearBusStopDirty.Clear();
		}

        public void Near(BusStopPassengersDescriptor busStop)
        {
			if (!HasSelectedStop())
			{
				nearBusStopDirty.Add(busStop);
				return;
			}

			// While a stop is selected, near notices for any other stop are ignored.
			if (SelectedStop == busStopPassengers[busStop])
				SelectedStop.SetNear();
		}

		/// <summary>
		/// Like DisableCollisions, this needs a selected stop; with none, the foreach throws a
		/// NullReferenceException.
		/// </summary>
		public void StopHalt()
		{
			foreach (var p in SelectedStop)
			{
				p.AnimationController.StopHalt();
			}
		}

		public void DisableCollisions()
		{
			foreach (var p in SelectedStop)
			{
				p.DisableCollisions();
			}
		}

		public bool AnyRequest() {
			return
				IsStopRequested(PassengerType.Common) ||
				IsStopRequested(PassengerType.Handicapped);
		}

		public void RequestStop(PassengerType passengerType)
		{
			if (HasSelectedStop())
			{
				SelectedStop.RequestStop(passengerType);
			}
			else
			{
				// Types other than Common and Handicapped are not buffered while no stop is
				// selected.
				if (passengerType == PassengerType.Common)
				{
					requestStopCommonDirty = true;
				}
				else if (passengerType == PassengerType.Handicapped)
				{
					requestStopHandicappedDirty = true;
				}
			}
		}

		public void ClearRequest(PassengerType passengerType)
		{
			if (HasSelectedStop())
			{
				SelectedStop.ClearRequest(passengerType);
			}
			else
			{
				if (passengerType == PassengerType.Common)
				{
					requestStopCommonDirty = false;
				}
				else if (passengerType == PassengerType.Handicapped)
				{
					requestStopHandicappedDirty = false;
				}
			}

		}

		public void ForceCompleteTransfer()
		{
			if (HasSelectedStop())
				SelectedStop.ForceCompleteTransfer();
		}

		public bool IsStopRequested(PassengerType type)
		{
			if (HasSelectedStop())
			{
				return SelectedStop.IsStopRequested(type);
			}

			if (type == PassengerType.Common)
				return requestStopCommonDirty;
			else if (type == PassengerType.Handicapped)
				return requestStopHandicappedDirty;

			return false;
		}


		private bool HasSelectedStop() {
			return SelectedStop != null;
		}

		void SubscribeToTransferEvents()
		{
			SelectedStop.OnTransferStart += HandleTransferStart;
            SelectedStop.OnTransferCompleted += HandleTransferCompleted;
            SelectedStop.OnAddPassenger += HandleAddPassenger;
		}

        void UnsubscribeToTransferEvents()
		{
			SelectedStop.OnTransferStart -= HandleTransferStart;
			SelectedStop.OnTransferCompleted -= HandleTransferCompleted;
			SelectedStop.OnAddPassenger -= HandleAddPassenger;
		}

		void HandleTransferStart(PassengerType type) {
			if (OnBoardingStart != null)
				OnBoardingStart(type);
		}

		void HandleTransferCompleted(PassengerType type) {
			if (OnBoardingCompleted != null)
				OnBoardingCompleted(type);
		}

		void HandleAddPassenger(IPassenger passenger) {
            if (OnAddPassenger != null)
                OnAddPassenger(passenger);
		}

		public void Init() {}

		public void Finish()
		{
			// Returns early when Init never ran or Finish already did; afterwards Init must run
			// again before any stop is selected.
			if (busStopPassengers == null)
				return;

			foreach (var kvp in busStopPassengers)
			{
				kvp.Value.Dispose();
			}

			busStopPassengers.Clear();
			busStopPassengers = null;
		}
	}
}
