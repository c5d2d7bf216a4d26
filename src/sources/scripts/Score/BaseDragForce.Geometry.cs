using UnityEngine;

// The other half of BaseDragForce: the drag coefficient of each local axis, the geometry of the last calculation
// (centre, fluid direction, corners of the body) and the two measures each kind of drag body gives (its eight world
// corners and its centre), plus the rotation of the projection of the area the fluid meets.
public abstract partial class BaseDragForce
{
    [SerializeField]
    protected Vector3 asimetricDragCoefficient;

    protected Vector3 center;
    protected Vector3 fluidDirection;
    protected Vector3[] vertices;

    protected abstract Vector3[] GetVertices();

    protected abstract Vector3 GetCenter();

    partial class ProjectedArea
    {
        public Quaternion rotation;
    }
}
