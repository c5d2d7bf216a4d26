using UnityEngine;

// The project's InterpolatedRotationTracking: turns this object halfway between the rotations of its two targets
// (the middle of a bellows between the front and the back vehicle's bellows, set by BackBellowsDescriptor.Solve).
public class InterpolatedRotationTracking : MonoBehaviour
{
    public Transform target1;
    public Transform target2;

    void LateUpdate()
    {
        if (target1 == null || target2 == null)
            return;
        transform.rotation = Quaternion.Slerp(target1.rotation, target2.rotation, 0.5f);
    }
}
