using UnityEngine;
using VehiclePhysics;

// The project's IVehicleTransform: the public surface of VehicleTransform, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleTransform
    {
        void SetVehiclePhysics( VehicleBase vehiclebase );
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Up { get; }
        Transform Transform { get; }
        Vector3 LocalToWorld( Vector3 local );
    }
}
