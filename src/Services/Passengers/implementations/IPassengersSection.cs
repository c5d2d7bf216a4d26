using PathFinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

// The project's IPassengersSection: the public surface of PassengersSection, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengersSection : IEnumerable<IPassenger>
    {
        PlaceManager PlaceManager { get; }
        GraphManager GraphManager { get; }
        int TransferingCount { get; }
        event Action OnTransferStart;
        event Action OnTransferCompleted;
        void Transfer(int count, IPassengerReceiver receiver, Action<IPassenger> transferAction);
        void ForceCompleteTransfer();
        bool AllTransfered { get; }
        IEnumerator<IPassenger> GetEnumerator();
        bool IsEmpty { get; }
        int Count { get; }
        bool Any { get; }
        int CountFreePlaces();
        void Add(IPassenger p);
        void Remove(IPassenger p);
        void RequestStop();
        void ClearRequest();
        bool IsStopRequested { get; }
    }
}
