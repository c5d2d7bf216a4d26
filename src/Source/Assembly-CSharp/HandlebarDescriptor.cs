/*
 * Handlebar descriptor holding the handlebar transform and its maximum angle, 45 by default.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

[DisallowMultipleComponent]
public class HandlebarDescriptor : BaseVehicleDescriptor {

    public Transform handlebar;

    public float maxAngle = 45f;

    IVehicleService vehicleService;
    IVehicleInput vehicleInput;

}
