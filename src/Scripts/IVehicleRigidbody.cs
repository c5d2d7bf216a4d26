using System;
using UnityEngine;
using VehiclePhysics;

// The project's IVehicleRigidbody: the public surface of VehicleRigidbody, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleRigidbody
    {
        float Mass { get; }
        Vector3 IntertiaTensor { get; }
        Quaternion InertiaTensorRotation { get; }
        float SpeedInMeterPerSecond();
        float SpeedInKilometersPerHour();
        event System.Action<CollisionData> OnVehicleCollision;
        event System.Action<Collider> OnVehicleRawCollision;
        event System.Action<Collider> OnVehicleTrigger;
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }
}
