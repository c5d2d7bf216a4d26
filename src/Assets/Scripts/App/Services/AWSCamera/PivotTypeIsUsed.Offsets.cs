using UnityEngine;

// The project's pivot offsets: the camera position and rotation offsets a pivot type applies, with their VR variants
// (set in the inspector; the properties in Pivot.cs pick one pair).
namespace TellaDor.Services.AWSCamera
{
    public partial class PivotTypeIsUsed
    {
        [SerializeField] private Vector3 positionOffset;
        [SerializeField] private Vector3 rotationOffset;
        [SerializeField] private Vector3 positionOffsetVR;
        [SerializeField] private Vector3 rotationOffsetVR;
    }

    // What an overridden instructor-station pivot aims the behaviour at.
    public enum BEHAVIOUR_TARGET { PIVOT, VEHICLE }
}
