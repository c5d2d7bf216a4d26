/*
 * Keeps the vehicle's list of synchronized transforms in step with which passengers are on the
 * bus. Init registers the sync component of each prop passenger at once and subscribes to
 * passenger additions. A passenger added to the bus has its sync registered and cached. One added
 * to a stop has it unregistered and removed from the cache. The cache lets
 * RemoveAllSyncsFromVehicle unregister every on-board passenger in one pass.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Passengers
{
	public class PassengersReceiverSyncHandler : MonoBehaviour, IPassengersReceiverSyncHandler, Managers.IPassengersServiceManager
	{
		private IBusStopPassengersManager busStop;
        private IBusPassengers bus;
        private IBusPropPassengersManager busProp;
		private IVehicleService vehicleService;
		private List<TransformSync> cachedSyncs;

		[Inject]
		public void Inject(IBusStopPassengersManager busStop, IBusPassengers bus, IBusPropPassengersManager bP, IVehicleService vehicle)
		{
			this.busStop = busStop;
			this.bus = bus;
            this.busProp = bP;
			vehicleService = vehicle;
		}

        public void Init()
		{
			cachedSyncs = new List<TransformSync>();
			bus.OnAddPassenger += HandleAddPassengerOnBus;
			busStop.OnAddPassenger += HandleAddPassengerOnBusStop;
			AddPropsToVehicle();
		}

		private void AddPropsToVehicle() {
			// Each prop descriptor is expected to carry its TransformSync on its own object, since
			// GetComponent does not search children.
			foreach (PassengerDescriptor p in busProp) {
                TransformSync sync = p.GetComponent<TransformSync>();
				vehicleService.AddTransformsSync(sync);
			}
		}
		
		void HandleAddPassengerOnBus(IPassenger p)
		{
			DoSyncStuffWhenEnteringTheBus(p as Passenger);
		}

		void HandleAddPassengerOnBusStop(IPassenger p)
		{
			DoSyncStuffWhenEnteringTheBusStop(p as Passenger);
		}

		private void DoSyncStuffWhenEnteringTheBus(Passenger passenger)
		{
			// For a passenger the sync may be on a child, so GetComponentInChildren is used here,
			// unlike for props.
			TransformSync sync = passenger.GetComponentInChildren<TransformSync>();
			cachedSyncs.Add(sync);
			vehicleService.AddTransformsSync(sync);
		}

		private void DoSyncStuffWhenEnteringTheBusStop(Passenger passenger)
        {
			TransformSync sync = passenger.GetComponentInChildren<TransformSync>();
			// Removing a sync that was never cached leaves the list unchanged. The vehicle is
			// still asked to unregister it.
			cachedSyncs.Remove(sync);
			vehicleService.RemoveTransformsSync(sync);
		}

		public void RemoveAllSyncsFromVehicle() {
			foreach (TransformSync sync in cachedSyncs) {
				vehicleService.RemoveTransformsSync(sync);
			}
		}

        public void Finish()
		{
			bus.OnAddPassenger -= HandleAddPassengerOnBus;
			busStop.OnAddPassenger -= HandleAddPassengerOnBusStop;
		}
    }
}
