using UnityEngine;

// The other half of VehicleMovableAxisContinousVector3: the two ends of its travel, set on the prefab.
namespace TellaDor.Services.VR
{
    public partial class VehicleMovableAxisContinousVector3
    {
        [SerializeField]
        public FloatVector3Pair topValue;
        [SerializeField]
        public FloatVector3Pair bottomValue;
    }
}
