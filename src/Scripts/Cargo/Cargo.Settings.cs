// The other half of the partial Cargo.Settings: the cargo's middle point in the vehicle, which the constructor resets and the cargos read.
using UnityEngine;

namespace VehicleDynamics
{
    public abstract partial class Cargo
    {
        public partial class Settings
        {
            public Vector3 middle;
        }
    }
}
