/*
 * Each frame, moves this object to the rear transform's world height when the two lie within the
 * dead zone, and otherwise back to its starting local position.
 */
using UnityEngine;

public partial class BladeOrientationHelper : MonoBehaviour
{
    [SerializeField]
    Transform rearTransform;
    [SerializeField]    
    float deadZone;

    void Start()
    {
        startPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

        // The start position goes through the parent into world space, so both heights compare in
        // world units; a 0.05 gap with deadZone 0.1 snaps.
        if (Mathf.Abs( rearTransform.position.y - transform.parent.transform.TransformPoint(this.startPos).y) < deadZone)
            transform.position = new Vector3(transform.position.x, rearTransform.position.y, transform.position.z);
        else
            transform.localPosition = startPos;



    }
}
