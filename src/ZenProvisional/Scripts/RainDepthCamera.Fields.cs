using UnityEngine;

// The project's rain depth camera: the offset it keeps from the object it follows.
public partial class RainDepthCamera
{
    public Vector3 Offset;
}
