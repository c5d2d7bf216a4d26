using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

// The project's IVehicleReliant: the public surface of IgnitionController, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleReliant
    {
        void SetVehicle(Vehicle v);
    }
}
