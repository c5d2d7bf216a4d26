using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The project's IPassengersWithHandicapped: the public surface of BaseMonoPassengers, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IPassengersWithHandicapped : IEnumerable<IPassenger>
    {
        void Receive(IPassenger p);
        int CountToBeTransferred(PassengerType type);
        void RequestStop(PassengerType type);
    }
}
