using UnityEngine;

// The project's adjustable mirror: its current rotation (Euler angles) and the adjustment input of this frame.
public partial class RearviewCameras
{
    private Vector3 m_Rotation;
    private Vector3 m_Input;
}
