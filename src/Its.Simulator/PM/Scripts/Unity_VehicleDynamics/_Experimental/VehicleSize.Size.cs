// The other half of the partial VehicleSize: the size of the vehicle's collider box that the constructors measure.
using UnityEngine;

namespace VehicleDynamics
{
    public partial class VehicleSize
    {
        private Vector3 size;
    }
}
