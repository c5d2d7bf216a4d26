using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The project's IPassengersWithHandicapped: the public surface of BaseMonoPassengers, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengersWithHandicapped
    {
        event System.Action<PassengerType> OnTransferStart;
        event System.Action<PassengerType> OnTransferCompleted;
        void Receive(IPassenger p);
        int CountToBeTransferred(PassengerType type);
        void RequestStop(PassengerType type);
        bool IsStopRequested(PassengerType type);
        int CountFreePlaces(PassengerType type);
        int Count { get; }
        PathFinding.GraphManager GetGraphManager(PassengerType type);
        PlaceManager GetPlaceManager(PassengerType type);
        void Dispose();
    }
}
