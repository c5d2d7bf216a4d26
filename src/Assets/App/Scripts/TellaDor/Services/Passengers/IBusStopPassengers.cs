using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;
using Vector3 = UnityEngine.Vector3;

// The project's IBusStopPassengers: the public surface of BusStopPassengers, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IBusStopPassengers : IPassengers
    {
        event System.Action<PassengerType> OnBoardingStart;
        event System.Action<PassengerType> OnBoardingCompleted;
        void Halt();
        void SetNear();
        void BecomeInvisible();
        void Finish();
    }
}
