using System.Collections.Generic;
using UnityEngine;

// The project's IGearStateMachine: the public surface of GearboxStateMachine, which implements it.
namespace VehicleDynamics
{
    public interface IGearStateMachine
    {
        int GetCurrentGear();
        void NextGear(GearboxStateMachine.Event e);
        void Dispose();
    }
}
