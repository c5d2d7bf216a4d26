using System;
using System.Collections.Generic;
using TellaDor;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

// The project's IVehicle: the public surface of Vehicle, which implements it.
namespace VehicleDynamics
{
    public interface IVehicle
    {
        float TheoricalBrakingDistanceInMeters();
        float MaxSpeedInKilometersPerHour();
        bool IsReady();
        void SetVehiclePhysics(VehicleBase v);
        void SetVehicleBehind(Vehicle v);
        VehicleBase VehicleBase { get; }
        void Reposition(Vector3 position, Quaternion rot);
        void RefreshInternalDependencies();
        IVehicleSizeQuery VehicleSizeQuery { get; }
        IVehicleTransform VehicleTransform { get; }
        IVehicleRigidbody VehicleRigidbody { get; }
        IWheels Wheels { get; }
        T GetInteriorComponent<T>();
        bool HasInteriorComponent<T>();
        bool TryGetInteriorComponent<T>(out T component);
    }
}
