using UnityEngine;
using VehiclePhysics;

// The project's IVehiclePhysicsReliant: the public surface of RolloverGenerator, which implements it.
namespace VehicleDynamics
{
    public interface IVehiclePhysicsReliant
    {
        void SetVehiclePhysics(VehicleBase v);
    }
}
