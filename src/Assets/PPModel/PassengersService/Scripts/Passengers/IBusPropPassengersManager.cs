using System.Collections;
using System.Collections.Generic;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using Zenject;

// The project's IBusPropPassengersManager: the public surface of BusPropPassengersManager, which implements it.
namespace TellaDor.Services.Passengers
{
    public interface IBusPropPassengersManager
    {
        void Init();
        void Finish();
        IEnumerator<PassengerDescriptor> GetEnumerator();
    }
}
