using System;
using UnityEngine;

// The project's IManeuver: the public surface of ManeuverController, which implements it.
namespace VehicleDynamics
{
    public interface IManeuver
    {
        float Input { get; }
        float RawForce { get; }
        Vector3 ResultForce { get; }
        float GetForce(float speed);
        void SetInput(float input);
        void SetVehicle(Vehicle v);
    }
}
