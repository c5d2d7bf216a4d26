using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

// The project's IPassengersServiceManager: the public surface of BusStopManager, which implements it.
namespace TellaDor.Services.Passengers.Managers
{
    public interface IPassengersServiceManager
    {
        void Init();
        void Finish();
    }
}
