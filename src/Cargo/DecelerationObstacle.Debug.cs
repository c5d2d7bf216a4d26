// The other half of the partial DecelerationObstacle: the debug values of the last hit and of the braking force it applies.
using UnityEngine;

public partial class DecelerationObstacle
{
    [Header("Debug Vectors")]
    public Vector3 point;
    public Vector3 direction;
    public Vector3 localForce;
    public Vector3 localVelocity;
}
