using UnityEngine;

// The project's backhoe loader driver view: the rotation the seat turns towards (front or back seat position).
namespace TellaDor.Services.AWSCamera
{
    public partial class BackhoeLoaderDriverBehaviourAction
    {
        private Quaternion _targetRotation;
    }
}
