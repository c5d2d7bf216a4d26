// The other half of the partial ZRotationBlocker: the rotation it keeps on X and Z, taken at Awake.
using UnityEngine;

public partial class ZRotationBlocker
{
	Vector3 lockedRotation;
}
