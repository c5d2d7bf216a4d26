using UnityEngine;
using VehiclePhysics;

/// <summary>
/// Connect a VehiclePhysics.VehicleBase with a VehicleDynamics.Vehicle that contains it
/// </summary>
[RequireComponent( typeof( VehicleBase ) )]
public class VehicleSolver : VehicleBehaviour {

    /// <summary>
    /// Wrapper containing this VehiclePhysics.VehicleBase
    /// </summary>
    public VehicleDynamics.Vehicle vehicleWrapper;

    public override void OnEnableVehicle()
    {
        base.OnEnableVehicle();
        vehicleWrapper.SetVehiclePhysics(vehicle);
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, prefilling the parent
    /// wrapper.
    /// </summary>
    void Reset()
    {
        vehicleWrapper = GetComponentInParent<VehicleDynamics.Vehicle>();
    }
}
