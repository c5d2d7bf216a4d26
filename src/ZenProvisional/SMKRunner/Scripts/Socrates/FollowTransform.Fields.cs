// The project's FollowTransform, its offsets: the position added to the followed object's and the rotation (Euler
// degrees) applied after the rotation object's.
using UnityEngine;

public partial class FollowTransform
{
    public Vector3 Offset;
    public Vector3 OffsetRotation;
}
