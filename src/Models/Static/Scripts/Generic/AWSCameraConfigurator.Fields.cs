using UnityEngine;

// The project's camera configurator: the main camera's local position and rotation when the configurator opened,
// restored on cancel.
public partial class AWSCameraConfigurator
{
    private Vector3 _initialPosition;
    private Vector3 _initialRotation;
}
