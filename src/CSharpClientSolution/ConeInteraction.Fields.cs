// The project's ConeInteraction, its remembered pose: where the cone stood when placed, to put it back there.
using UnityEngine;

public partial class ConeInteraction
{
    private Vector3 originalPosition;
    private Quaternion originalRotation;
}
