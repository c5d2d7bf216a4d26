using UnityEngine;

// The project's camera rotation by input: the camera's resting rotation (Euler angles) it turns from and back to.
namespace TellaDor.Services.AWSCamera
{
    public partial class CameraRotationByInputAction
    {
        private Vector3 initialRotation;
    }
}
