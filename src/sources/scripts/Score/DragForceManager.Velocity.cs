// The other half of DragForceManager: the fluid's (wind's) base velocity, set by the environment service.
using UnityEngine;

public partial class DragForceManager
{
    public Vector3 mainVelocity;
}
