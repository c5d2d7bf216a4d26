/*
 * Shows a particle wind effect on a drag target only while the manager reports velocity and the
 * target is not occluded, stretching the particle shape by the target's area and placing it at the
 * target's centroid.
 */
using UnityEngine;

public partial class WindTunnel : MonoBehaviour
{
    public Transform effectParent;
    public ParticleSystem particles;
    public DragForceManager dragManager;
    public BaseDragForce dragTarget;

    void Update()
    {
        if (!dragManager.HasVelocity)
        {
            effectParent.gameObject.SetActive(false);
            return;
        }

        if (dragTarget.HasOcclusion)
        {
            effectParent.gameObject.SetActive(false);
            return;
        }

        effectParent.gameObject.SetActive(true);
        var shape = particles.shape;
        var newScale = Vector3.one;
        newScale.x = dragTarget.Area;
        shape.scale = newScale;
        
        // World-space directions are used as they are; otherwise the direction is converted
        // through the target.
        transform.forward = dragManager.space == Space.World ? dragManager.Direction : dragTarget.TransformVector(dragManager.Direction);
        var offset = dragManager.transform.TransformDirection(this.offset);
        transform.position = dragTarget.WorldCentroid + offset;
    }
}
