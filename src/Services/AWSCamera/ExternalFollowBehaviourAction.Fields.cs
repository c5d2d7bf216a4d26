using UnityEngine;

// The project's external follow view: the offset from the followed target, taken from the pivot it was set on.
namespace TellaDor.Services.AWSCamera
{
    public partial class ExternalFollowBehaviourAction
    {
        private Vector3 currentOffsetPosition;
        private Quaternion currentOffsetRotation;
    }
}
