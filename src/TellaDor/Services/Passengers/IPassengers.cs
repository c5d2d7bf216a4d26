using System;
using System.Collections.Generic;

// The project's IPassengers: the public surface of BaseMonoPassengers (a bus or a bus stop and its passengers, by
// section), shared by IBusPassengers and IBusStopPassengers.
namespace TellaDor.Services.Passengers
{
    public interface IPassengers : IPassengerReceiver, IEnumerable<IPassenger>
    {
        event Action<IPassenger> OnAddPassenger;
        event Action<PassengerType> OnTransferStart;
        event Action<PassengerType> OnTransferCompleted;

        void Release(PassengerType type, int count);
        int CountToBeTransferred(PassengerType type);
        void TransferTo(IPassengers otherPassengers, int commonCount, int handicappedCount);
        void TransferTo(IPassengers otherPassengers, PassengerType type, int count);
        void ForceCompleteTransfer();
        bool AllTransferedBy(PassengerType type);
        bool AllTransfered { get; }
        void RequestStop(PassengerType type);
        bool IsStopRequested(PassengerType type);
        bool AnyStopRequest();
        void ClearRequest(PassengerType type);
        int CountFreePlaces(PassengerType type);
        PathFinding.GraphManager GetGraphManager(PassengerType type);
        PlaceManager GetPlaceManager(PassengerType type);
        void Dispose();
    }
}
