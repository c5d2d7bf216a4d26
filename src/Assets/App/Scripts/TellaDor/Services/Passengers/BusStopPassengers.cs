/*
 * Manages the people at a bus stop: those waiting to board and the sections that receive
 * passengers unboarding from another container. Create makes a child object under the descriptor
 * and Init builds boarding sections, two unboarding sections and per-type lists of boarding
 * places. The first stop request for a type spawns a random number of waiting passengers at those
 * places; SetNear halts their animations and BecomeInvisible releases every section. Transfers
 * board each passenger into otherPassengers using that container's graph and place managers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;
using Vector3 = UnityEngine.Vector3;
namespace TellaDor.Services.Passengers
{
    public class BusStopPassengers : BaseMonoPassengers, IBusStopPassengers
    {
        /// <summary>
        /// Receive and GetPlaceManager look up these sections, so arriving passengers go here
        /// rather than into the boarding sections.
        /// </summary>
        protected System.Collections.Generic.Dictionary<PassengerType, PassengersSection> unboardingSections;

        /// <summary>
        /// Set by SetNear and cleared by BecomeInvisible; decides whether newly spawned passengers
        /// halt at once.
        /// </summary>
        bool isNear = false;

        public static BusStopPassengers Create(IPassengerFactoryService factory, BusStopPassengersDescriptor descriptor)
        {
            Assert.IsNotNull(descriptor, "Passengers Descriptor is mandatory");

            GameObject go = new GameObject("Bus Stop Passengers");
            // The zeroed local pose places the container exactly at the descriptor.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(descriptor.transform, go.transform);
            BusStopPassengers container = go.AddComponent<BusStopPassengers>();
            container.Factory = factory;
            container.Init(descriptor);
            return container;
        }

        private void Init(PassengersDescriptor descriptor)
        {
            CreateSections(descriptor.boardPassengers, transform);
            // A lookup yields an empty sequence for a missing key, so a type with no unboarding
            // places still gets an empty section.
            var unboarding = descriptor.unboardPassengers.ToLookup(p => p.Type);
            var common = PassengersSection.Create("Unboarding Common Section", transform, unboarding[PassengerType.Common]);
            var handicapped = PassengersSection.Create("Unboarding Handicapped Section", transform, unboarding[PassengerType.Handicapped]);

            unboardingSections = new System.Collections.Generic.Dictionary<PassengerType, PassengersSection>
            {
                { PassengerType.Common, common},
                { PassengerType.Handicapped, handicapped},
            };
            // Added to allSections so BecomeInvisible releases them too.
            allSections.Add(common);
            allSections.Add(handicapped);

            // The arrays keep descriptor order, which decides which places BecomeVisible fills
            // first.
            var boarding = descriptor.boardPassengers.ToLookup(p => p.Type);
            boardPlaces = new System.Collections.Generic.Dictionary<PassengerType, System.Collections.Generic.IList<PlaceDescriptor>>
            {                                                                                                                                
                 { PassengerType.Common, boarding[PassengerType.Common].ToArray()},
                 { PassengerType.Handicapped, boarding[PassengerType.Handicapped].ToArray() }
            };
        }

        /// <summary>
        /// Boarding is the base transfer out of this container, so these events just forward to the
        /// transfer events.
        /// </summary>
        public event System.Action<PassengerType> OnBoardingStart
        {
            add { OnTransferStart += value; }
            remove { OnTransferStart -= value; }
        }

        public event System.Action<PassengerType> OnBoardingCompleted
        {
            add { OnTransferCompleted += value; }
            remove { OnTransferCompleted -= value; }
        }
        public void Halt()
        {
            foreach (var p in this)
            {
                p.AnimationController.Halt();
            }
        }

        public override void Receive(IPassenger p)
        {
            AddPassenger(unboardingSections[p.Type], p);
        }
        public override PlaceManager GetPlaceManager(PassengerType type)
        {
            return unboardingSections[type].PlaceManager;
        }

        protected override void TransferAction(IPassenger passenger)
        {
            Board(passenger);
        }

        void Board(IPassenger passenger)
        {
            IPassengers dest = otherPassengers;
            // Graph and place manager come from the destination, so the passenger moves into the
            // other container's places.
            var graph = dest.GetGraphManager(passenger.Type);
            var placeManager = dest.GetPlaceManager(passenger.Type);
            passenger.Board(graph, placeManager);
        }

        public override void RequestStop(PassengerType type)
        {
            var section = sectionDictionary[type];
            // Captured before the base call so passengers spawn only on the call that turns the
            // request on; repeated requests add none.
            bool wasStopRequested = section.IsStopRequested;
            base.RequestStop(type);
            if (!wasStopRequested)
                BecomeVisible(type);
        }

        System.Collections.Generic.Dictionary<PassengerType, System.Collections.Generic.IList<PlaceDescriptor>> boardPlaces;

        void BecomeVisible(PassengerType type)
        {
            var section = sectionDictionary[type];
            // Nothing spawns if the stop is still not requested after the base call.
            if (!section.IsStopRequested)
                return;

            var places = boardPlaces[type];
            // The upper bound is exclusive for integers: with 3 places count is 1, 2 or 3; with
            // none it is 0.
            int count = places.Count == 0 ? 0 : Random.Range(1, places.Count + 1);
            for (int i = 0; i < count; i++)
            {
                // Places are filled from the start, so when fewer are spawned the later places
                // stay empty.
                var desc = places[i];
                var p = RawCreatePassenger(desc.Type);
                AddPassenger(section, p);
                p.SetPositionAndRotation(desc.transform.position, desc.transform.rotation);
                p.DoHalt = desc.HandUpAnimation;
                p.EnableCollisions();
            }
            // Already near the vehicle, so the new passengers halt to match those halted by
            // SetNear.
            if (isNear)
                Halt(type);
        }

        protected override IPassenger CreatePassenger(PassengerType type)
        {
            var passenger = base.CreatePassenger(type);
            // Unlike BecomeVisible, this path reserves a free place from the type's boarding
            // section and poses the passenger there.
            var place = sectionDictionary[type].PlaceManager.GetFreePlace();
            passenger.ReservePlace(place);
            passenger.SetPositionAndRotation(place.Postion, place.Rotation);
            passenger.AnimationController.Set(place.Pose);
            passenger.EnableCollisions();
            return passenger;
        }

        public void SetNear()
        {
            isNear = true;
            Halt(PassengerType.Common);
            Halt(PassengerType.Handicapped);
        }

        private void Halt(PassengerType type)
        {
            var section = sectionDictionary[type];
            foreach (var p in section)
            {
                p.AnimationController.Halt();
            }
        }

        public void BecomeInvisible()
        {
            isNear = false;
            // Releases both the boarding sections and the two unboarding sections.
            foreach (var section in allSections)
            {
                Release(section);
            }
        }

        public void Finish()
        {

        }
    }
}
