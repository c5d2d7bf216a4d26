using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

// The project's IVehicleSizeQuery: the public surface of VehicleSize, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleSizeQuery
    {
        Vector3 LocalFrontPosition { get; }
        Vector3 LocalBackPosition { get; }
        Vector3 LocalCenter { get; }
        Vector3 Size { get; }
        float Width { get; }
        float Length { get; }
        float Height { get; }
        Bounds Bounds { get; }
        Vector3 GetFrontPosition();
        Vector3 GetBackPosition();
        Vector3 GetCenter();
        Vector3[] GetWorldCorners();
    }
}
