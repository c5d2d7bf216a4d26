using System;
using Perception;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

// The project's user vehicle (BaseUserVehicle): its dynamics, 3D model, perception and breakdowns, and the
// components found inside it once spawned.
namespace TellaDor.Vehicles
{
    public interface IUserVehicle
    {
        int Id { get; }
        Transform Transform { get; }
        IVehiclePerceptionController PerceptionController { get; }
        IBreakdownController BreakdownController { get; }
        IVehicle Dynamics { get; }
        GameObject Model3D { get; }
        bool IsReady { get; }
        bool PhysicsEnabled { get; }

        void Initialize(Action readyCallback);
        void AddChild(Transform t);
        bool IsChild(Transform t);
        T GetComponentInVehicle<T>();
        T[] GetComponentsInVehicle<T>();
        void EnablePhysics();
        void SetPosition(Vector3 position, Quaternion rotation);
        void DisablePhysics();
        void Dispose();
    }
}
