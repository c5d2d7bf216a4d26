using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.Breakdown;

// The project's view of the vehicle driven on the other simulator (RemoteVehicleHelper): its transform, graphics
// and active breakdowns.
namespace TellaDor.Vehicles
{
    public interface IRemoteVehicleHelper
    {
        Transform Transform { get; }
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        GameObject GraphicVehicle { get; }
        List<Id> VehicleBreakdownsList { get; }

        T GetComponentInGraphicVehicle<T>();
    }
}
