using UnityEngine;

// The other half of DragForceManager: the velocity of the fluid (the wind) before gusts, set by the physic
// environment service.
public partial class DragForceManager
{
    public Vector3 mainVelocity;
}
