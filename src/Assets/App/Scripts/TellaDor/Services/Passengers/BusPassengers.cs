/*
 * Handles the passengers riding the bus. It builds the common and handicapped sections from the
 * vehicle's passenger descriptor and path graphs, then fills, counts and unboards them. Requesting
 * a stop on an empty section first fills it with a random number of seated or standing passengers,
 * so there is always someone to get off. The transfer machinery comes from the base class, which
 * calls `TransferAction` to unboard each passenger toward the target chosen in `TransferTo`. The
 * two unboarding events are aliases for the base transfer events.
 */
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;
namespace TellaDor.Services.Passengers
{
    public class BusPassengers : BaseMonoPassengers, IBusPassengers, IPassengersWithHandicapped, Managers.IPassengersServiceManager
    {
        private IVehicleService vehicleService;
        private IBusTransformParent transformParent;

        [Inject]
        private void Inject(
            IPassengerFactoryService factory,
            IBusTransformParent transformParent,
            IVehicleService vehicleService
        )
        {
            this.Factory = factory;
            this.vehicleService = vehicleService;
            this.transformParent = transformParent;
        }

        public void Init()
        {
            var descriptor = vehicleService.MainVehicle.GetComponentInVehicle<PassengersDescriptor>();
            // Init fails this assertion when the main vehicle has no `PassengersDescriptor`.
            UnityEngine.Assertions.Assert.IsNotNull(descriptor, "Passengers Descriptor is mandatory");


            var common = vehicleService.StaticInfo.CommonGraph.graph;
            var handicapped = vehicleService.StaticInfo.HandicappedGraph.graph;
            CreateSections(descriptor.boardPassengers, transformParent.Root, common, handicapped);
        }

        protected override void TransferAction(IPassenger passenger)
        {
            Unboard(passenger);
        }

        private void Unboard(IPassenger passenger)
        {
            // `otherPassengers` is set by the base `TransferTo` before any transfer runs. The
            // passenger walks this bus's graph toward a place on the receiving side.
            IPassengers dest = otherPassengers;
            var graph = GetGraphManager(passenger.Type);
            var placeManager = dest.GetPlaceManager(passenger.Type);
            passenger.Unboard(graph, placeManager);
        }

        public override void RequestStop(PassengerType type)
        {
            var section = sectionDictionary[type];
            if (section.IsEmpty)
            {
                int max = section.CountFreePlaces();
                // Unity's integer `Random.Range` excludes its upper bound, so 1 to `max`
                // passengers are created. For example, 4 free places gives 1–4 passengers.
                int count = Random.Range(1, max + 1);

                for (int i = 0; i < count; i++)
                {
                    CreatePassenger(type);
                }
            }

            base.RequestStop(type);
        }

        public override int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            var isStopRequested = section.IsStopRequested;

            int count = section.Count;
            // With no stop request or an empty section, nobody leaves. Otherwise between 1 and all
            // passengers leave; for example, 6 aboard gives 1–6.
            if (!isStopRequested || count == 0)
                return 0;

            return Random.Range(1, count + 1);

        }

        protected override IPassenger CreatePassenger(PassengerType type)
        {
            // The base call has already added the passenger to its section, so this only places
            // and poses it.
            var passenger = base.CreatePassenger(type);
            var place = sectionDictionary[type].PlaceManager.GetFreePlace();
            passenger.ReservePlace(place);
            passenger.SetPositionAndRotation(place.Postion, place.Rotation);
            passenger.AnimationController.Set(place.Pose);
            if (place.Pose == Pose.Stand)
                passenger.AnimationController.Grab();
            passenger.DisableCollisions();
            return passenger;
        }

        /// <summary>
        /// Passengers handed over from elsewhere join the section matching their type, without
        /// being placed here.
        /// </summary>
        public override void Receive(IPassenger p)
        {
            AddPassenger(sectionDictionary[p.Type], p);
        }

        public event System.Action<PassengerType> OnUnboardingStart
        {
            add { OnTransferStart += value; }
            remove { OnTransferStart -= value; }
        }

        public event System.Action<PassengerType> OnUnboardingCompleted
        {
            add { OnTransferCompleted += value; }
            remove { OnTransferCompleted -= value; }
        }
        public void Finish()
        {
            // Releases every passenger in both sections and detaches the section event handlers.
            Dispose();
        }
    }
}
