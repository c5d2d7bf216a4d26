using UnityEngine;

// The project's blade orientation helper: the blade's local position at start, which it returns to.
public partial class BladeOrientationHelper
{
    private Vector3 startPos;
}
