/*
 * A read-only view of stall, cargo, speed limit and drag coefficient settings.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface ISerializedSettings
    {
        bool CanStall { get; }
        Cargo.Settings CargoSettings { get; }
        int SpeedLimit { get; }
        Vector3 AsimetricDragCoefficient { get; }
    }
}
