using UnityEngine;

// The project's DirectTransformTracking: keeps this object where its target is, with the target's rotation
// (a back vehicle's part held on the front vehicle's part, set by the back descriptors' Solve).
public class DirectTransformTracking : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target == null)
            return;
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}
