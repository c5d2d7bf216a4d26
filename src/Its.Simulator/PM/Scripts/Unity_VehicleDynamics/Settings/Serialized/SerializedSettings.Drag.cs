// The other half of the partial SerializedSettings: the serialized asymmetric drag coefficient its property reads.
using UnityEngine;

namespace VehicleDynamics
{
    public partial class SerializedSettings
    {
        [SerializeField]
        private Vector3 asimetricDragCoefficient = Vector3.one;
    }
}
