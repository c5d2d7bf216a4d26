using System;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

// The project's IEventFactory: the public surface of VehicleEventLogFactory, which implements it.
namespace TellaDor.EventLog
{
    public interface IEventFactory
    {
        event Action<EventHistoryLog> OnEvent;
        void Init();
        void Dispose();
    }
}
