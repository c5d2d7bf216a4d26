using System;
using UnityEngine;
using VehiclePhysics;

// The project's IInternalObjectReliant: a part that fetches its VPP block again when the vehicle refreshes its internal dependencies.
namespace VehicleDynamics
{
    public interface IInternalObjectReliant
    {
        void GetInternalObject();
    }
}
