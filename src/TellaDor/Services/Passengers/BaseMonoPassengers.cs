/*
 * Base component that keeps passengers in two sections, common and handicapped, reached through a
 * field each, a type-keyed dictionary and a list. `CreateSections` must run before any other
 * member, because they all index those collections. Passengers come from and go back to an
 * injected factory, with their place reserved or released along the way. Transfers move passengers
 * to another `IPassengers` through each section's `Transfer`, using the subclass's
 * `TransferAction`. Section start and completion events are re-raised with the passenger type
 * attached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace TellaDor.Services.Passengers
{
    public abstract class BaseMonoPassengers : MonoBehaviour, IPassengersWithHandicapped
    {
        protected PassengersSection commonSection;
        protected PassengersSection handicappedSection;
        protected Dictionary<PassengerType, PassengersSection> sectionDictionary;
        protected List<PassengersSection> allSections;
        protected IPassengers otherPassengers;
        /// <summary>
        /// Subclasses can only assign the factory, and only this class reads it.
        /// </summary>
        protected IPassengerFactoryService Factory
        {
            private get; set;
        }

        public event System.Action<IPassenger> OnAddPassenger;
        public event System.Action<PassengerType> OnTransferStart;
        public event System.Action<PassengerType> OnTransferCompleted;

        protected void CreateSections(IEnumerable<PlaceDescriptor> places, Transform parent,
                                      PathFinding.Graph common = null, PathFinding.Graph handicapped = null)
        {
            // Grouping by type sends each place descriptor to its own section. A type with no
            // places gets an empty sequence from the lookup rather than an error.
            var passengers = places.ToLookup(p => p.Type);
            commonSection = PassengersSection.Create("Common Section", parent, passengers[PassengerType.Common], common);
            handicappedSection = PassengersSection.Create("Handicapped Section", parent, passengers[PassengerType.Handicapped], handicapped);
            sectionDictionary = new Dictionary<PassengerType, PassengersSection>
            {
                { PassengerType.Common, commonSection },
                { PassengerType.Handicapped, handicappedSection }
            };
            allSections = new List<PassengersSection> { commonSection, handicappedSection };

            // These handlers let one event carry the section's type. `Dispose` removes them.
            commonSection.OnTransferStart += HandleCommonTransferStart;
            commonSection.OnTransferCompleted += HandleCommonTransferCompleted;

            handicappedSection.OnTransferStart += HandleHandicappedTransferStart;
            handicappedSection.OnTransferCompleted += HandleHandicappedTransferCompleted;
        }

        protected abstract void TransferAction(IPassenger passenger);
        public abstract void Receive(IPassenger p);
        protected virtual IPassenger CreatePassenger(PassengerType type)
        {
            // Takes a passenger from the factory, then adds it to its type's section and raises
            // `OnAddPassenger`.
            var passenger = RawCreatePassenger(type);
            AddPassenger(sectionDictionary[type], passenger);
            return passenger;
        }

        protected IPassenger RawCreatePassenger(PassengerType type)
        {
            return Factory.AcquirePassenger(type);
        }

        protected void AddPassenger(PassengersSection section, IPassenger p)
        {
            section.Add(p);
            OnAddPassenger?.Invoke(p);
        }

        public void Release(PassengerType type, int count)
        {
            Release(sectionDictionary[type], count);
        }

        protected void Release(PassengersSection section)
        {
            // Clears the stop request, then releases every passenger in the section.
            section.ClearRequest();
            Release(section, section.Count);
        }
        protected void Release(PassengersSection section, int count)
        {
            // Walks from the last index down to `Count - count`. For example, Count 5 and count 2
            // releases indices 4 and then 3, the newest passengers.
            int start = section.Count - count;
            for (int i = section.Count - 1; i >= start; i--)
            {
                var passenger = section[i];
                DestroyPassenger(section, passenger);
            }
        }

        protected void DestroyPassenger(PassengersSection section, IPassenger p)
        {
            // The place is freed before removal from the section and return to the factory.
            p.ReleasePlace();
            section.Remove(p);
            Factory.ReleasePassenger(p);
        }

        public virtual int CountToBeTransferred(PassengerType type)
        {
            var section = sectionDictionary[type];
            var isStopRequested = section.IsStopRequested;
            // The base behaviour moves everyone aboard once a stop is requested, and nobody
            // otherwise.
            if (isStopRequested)
                return section.Count;

            return 0;
        }

        public void TransferTo(IPassengers otherPassengers)
        {
            // Without an explicit count, all common passengers are transferred and handicapped
            // ones are left.
            TransferTo(otherPassengers, commonSection.Count);
        }

        public void TransferTo(IPassengers otherPassengers, int count)
        {
            // The target is stored before `Transfer` because `TransferAction` implementations may
            // read `otherPassengers` while the transfer runs.
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(count, otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, int commonCount, int handicappedCount)
        {
            this.otherPassengers = otherPassengers;
            commonSection.Transfer(commonCount, otherPassengers, TransferAction);
            handicappedSection.Transfer(handicappedCount, otherPassengers, TransferAction);
        }

        public void TransferTo(IPassengers otherPassengers, PassengerType type, int count)
        {
            this.otherPassengers = otherPassengers;
            var section = sectionDictionary[type];
            section.Transfer(count, this.otherPassengers, TransferAction);
        }

        public void ForceCompleteTransfer()
        {
            // Each section finishes its transfer immediately, then releases its remaining
            // passengers and clears its stop request.
            foreach (var section in allSections)
            {
                section.ForceCompleteTransfer();
                Release(section);
            }
        }

        public int TrasferingCount(PassengerType type)
        {
            return sectionDictionary[type].TransferingCount;
        }

        public bool AllTransferedBy(PassengerType type)
        {
            return sectionDictionary[type].AllTransfered;
        }

        /// <summary>
        /// True only when both sections report every transfer done.
        /// </summary>
        public bool AllTransfered => commonSection.AllTransfered && handicappedSection.AllTransfered;

        public virtual void RequestStop(PassengerType type)
        {
            var section = sectionDictionary[type];
            section.RequestStop();
        }

        public bool IsStopRequested(PassengerType type)
        {
            return sectionDictionary[type].IsStopRequested;
        }

        public bool AnyStopRequest()
        {
            return commonSection.IsStopRequested || handicappedSection.IsStopRequested;
        }

        public void ClearRequest(PassengerType type)
        {
            sectionDictionary[type].ClearRequest();
        }

        public int CountFreePlaces(PassengerType type)
        {
            return sectionDictionary[type].CountFreePlaces();
        }

        public int CountBy(PassengerType type)
        {
            return sectionDictionary[type].Count;
        }
        public int Count => commonSection.Count + handicappedSection.Count;
        public PathFinding.GraphManager GetGraphManager(PassengerType type)
        {
            return sectionDictionary[type].GraphManager;
        }
        public virtual PlaceManager GetPlaceManager(PassengerType type)
        {
            return sectionDictionary[type].PlaceManager;
        }
        public IEnumerator<IPassenger> GetEnumerator()
        {
            // Enumerates common passengers first, then handicapped ones.
            return commonSection.Concat(handicappedSection).GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void HandleCommonTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Common);
        }

        void HandleCommonTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Common);
        }

        void HandleHandicappedTransferStart()
        {
            OnTransferStart?.Invoke(PassengerType.Handicapped);
        }

        void HandleHandicappedTransferCompleted()
        {
            OnTransferCompleted?.Invoke(PassengerType.Handicapped);
        }

        /// <summary>
        /// Unsubscribes the section events and releases every passenger in both sections. Each
        /// release also clears that section's stop request.
        /// </summary>
        public virtual void Dispose()
        {
            commonSection.OnTransferStart -= HandleCommonTransferStart;
            commonSection.OnTransferCompleted -= HandleCommonTransferCompleted;

            handicappedSection.OnTransferStart -= HandleHandicappedTransferStart;
            handicappedSection.OnTransferCompleted -= HandleHandicappedTransferCompleted;

            foreach (var section in allSections)
            {
                Release(section);
            }
        }
    }
}
