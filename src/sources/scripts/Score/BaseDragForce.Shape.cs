// The other half of BaseDragForce: the drag coefficients per local axis, the shape a subclass supplies (corner
// points and center in world space) and the working values of one physics step.
using UnityEngine;

public abstract partial class BaseDragForce
{
    [SerializeField]
    protected Vector3 asimetricDragCoefficient;

    Vector3 center;
    Vector3 fluidDirection;
    Vector3[] vertices;

    protected abstract Vector3[] GetVertices();

    protected abstract Vector3 GetCenter();

    partial class ProjectedArea
    {
        public Quaternion rotation;
    }
}
