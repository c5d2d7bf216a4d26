// The other half of the partial ExperimentalCargo: where its joint holds it in the parent (localPosition) and on itself (anchor).
using UnityEngine;

namespace VehicleDynamics
{
    public partial class ExperimentalCargo
    {
        public Vector3 localPosition;
        public Vector3 anchor;
    }
}
