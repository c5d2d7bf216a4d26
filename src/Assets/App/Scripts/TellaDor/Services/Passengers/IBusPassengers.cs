using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using VehicleDynamics;
using Zenject;

// The project's IBusPassengers: the public surface of BusPassengers, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IBusPassengers : IPassengers
    {
        void Init();
        event System.Action<PassengerType> OnUnboardingStart;
        event System.Action<PassengerType> OnUnboardingCompleted;
        void Finish();
    }
}
