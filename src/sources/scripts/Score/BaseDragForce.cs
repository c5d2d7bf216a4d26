/*
 * Computes a drag force for one body element each physics step and applies it to a Rigidbody at
 * the element's center. A DragForceManager supplies the flow velocity, the direction and the
 * velocity-dependent pressure term. A raycast upstream checks for shelter, and the element's eight
 * corner points are projected onto a plane facing the flow, with the convex hull of that
 * projection used as the exposed area. The force is the manager's term scaled per body axis by the
 * drag coefficient and by that area. SetRigidbody, SetDragForceManager and Init must run before
 * the first FixedUpdate, since Calculate reads the manager, the Rigidbody and the ProjectedArea
 * they set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;

public abstract partial class BaseDragForce : MonoBehaviour, IDragForce
{
    /// <summary>
    /// Layers the upstream raycast tests; a hit within occluderDistance marks the element as
    /// sheltered and zeroes its outputs.
    /// </summary>
    [FormerlySerializedAs("windObstaclesLayers")] [SerializeField]
    protected LayerMask occluderLayers;
    
    [SerializeField]
    [FormerlySerializedAs("obstacleDistance")]
    protected float occluderDistance;
    public DragForceManager dragForceManager;

    /// <summary>
    /// Per-axis coefficient in the body's local axes, starting at (1,1,1) from the constructor;
    /// CalculateForce multiplies the local force by it component by component.
    /// </summary>
    public Vector3 DragCoefficient
    {
        get { return asimetricDragCoefficient; }
    }

    public Vector3 DragMainVelocity
    {
        // These read-through properties return neutral values when no manager is set: zero
        // velocity and a gust modifier of 1.
        get { return dragForceManager != null ? dragForceManager.mainVelocity : Vector3.zero; }
    }

    public float DragGustModifier
    {
        get { return dragForceManager != null ? dragForceManager.GustModifier : 1; }
    }

    public Vector3 DragFinalVelocity
    {
        get { return dragForceManager != null ? dragForceManager.FinalVelocity : Vector3.zero; }
    }

    public Vector3 Force { get; private set; }
    public Vector3 LocalVelocity { get; private set; }

    protected Rigidbody rb;
    ProjectedArea projectedArea;

    public Vector3 LocalForce { get; private set; }
    public float ForceMagnitude { get; private set; }
    public float Area { get; private set; }
    
    public Vector3 WorldCentroid { get; private set; }
    public Vector3 AngleOfAttack { get; private set; }
    public bool HasOcclusion { get; private set; }
    
    /// <summary>
    /// Multiplies only the force handed to the Rigidbody; Force and ForceMagnitude keep the
    /// unscaled value. Init sets it to 1.
    /// </summary>
    public float CorrectionFactor { get; protected set; }

    protected BaseDragForce()
    {
        asimetricDragCoefficient = Vector3.one;
    }

    protected virtual void Init()
    {
        projectedArea = new ProjectedArea();
        CorrectionFactor = 1;
    }

    public void SetRigidbody(Rigidbody r)
    {
        rb = r;
    }

    public virtual void SetDragForceManager(DragForceManager manager)
    {
        dragForceManager = manager;
    }

    void FixedUpdate()
    {
        Calculate();
    }
    
    void Calculate()
    {
        // With no flow, or when sheltered below, every reported output is zeroed and no force is
        // added this step.
        if(!dragForceManager.HasVelocity)
        {
            ResetValues();
            return;
        }
        
        center = GetCenter();
        fluidDirection = dragForceManager.Direction;
        // Velocity in body axes, taken from the gust-scaled velocity rather than the main one.
        LocalVelocity = rb.transform.InverseTransformVector(dragForceManager.FinalVelocity);

        HasOcclusion = CalculateOcclusion();
        if (HasOcclusion)
        {
            ResetValues();
            return;
        }

        // Order matters: CalculateForce multiplies by the Area just computed, and
        // CalculateAngleOfAttack reads the rotation set by the same projection update.
        CalculateArea();
        CalculateForce();
        CalculateAngleOfAttack();
    }

    void CalculateArea()
    {
        vertices = GetVertices();
        projectedArea.Update(fluidDirection, rb.transform.up, vertices, center);

        Area = projectedArea.area;
        // The centroid lives in the flow-aligned projection plane; the projection matrix maps it
        // back to world space.
        WorldCentroid = projectedArea.projectionMatrix.MultiplyPoint3x4(projectedArea.centroid);
    }

    protected virtual void CalculateForce()
    {
        // A world-space manager term is first moved into body axes, so that the coefficient scales
        // along the body's own axes. Example: a term of (60,0,0) after the transform, a
        // coefficient of (1,1,1) and an Area of 2 give a LocalForce of (120,0,0), which is then
        // turned back into world space as Force.
        LocalForce = dragForceManager.space == Space.World ? InverseTransformVector(dragForceManager.ForceFluidDependent) : dragForceManager.ForceFluidDependent;

        LocalForce = Vector3.Scale(LocalForce, asimetricDragCoefficient);
        LocalForce *= Area;
        Force = rb.transform.TransformVector(LocalForce);

        ForceMagnitude = Force.magnitude;

        // The force acts at center, not at the projected centroid, so it adds torque only as far
        // as center is offset from the center of mass.
        rb.AddForceAtPosition(Force * CorrectionFactor, center);
    }

    Vector3 InverseTransformVector(Vector3 v)
    {
       return rb.transform.InverseTransformVector(v);
    }
    
    public Vector3 TransformVector(Vector3 v)
    {
        return rb.transform.TransformVector(v);
    }
    
    void CalculateAngleOfAttack()
    {
        // Rotation of the flow-facing frame relative to the body; Unity's eulerAngles gives each
        // component in the range 0 to 360 degrees.
        Quaternion localRotation = Quaternion.Inverse(rb.transform.rotation) * projectedArea.rotation;
        AngleOfAttack = localRotation.eulerAngles;
    }

    protected virtual bool CalculateOcclusion()
    {
        // Casts from center against the flow, meaning upstream, up to occluderDistance on
        // occluderLayers.
        return Physics.Raycast(center, -fluidDirection, occluderDistance, occluderLayers);
    }

    void ResetValues()
    {
        Area = 0;
        Force = Vector3.zero;
        LocalForce = Vector3.zero;
        LocalVelocity = Vector3.zero;
        ForceMagnitude = 0;
        AngleOfAttack = Vector3.zero;
    }

    void OnDrawGizmos()
    {
        // Nothing is drawn until Init has created the projection.
        if (projectedArea == null) return;

        var originalMatrix = Gizmos.matrix;

        DrawDirection();
        // A sheltered element shows only its red ray, since its projection was not updated this
        // step.
        if (HasOcclusion) return;

        Gizmos.matrix = projectedArea.projectionMatrix;

        // minZ is the most upstream corner depth in the projection frame. When it is negative, for
        // example -2, the factor gives -2.2, so the flattened shape is drawn just upstream of the
        // body.
        float minZ = projectedArea.minZ * 1.1f;
        DrawProjectedPoints(minZ);
        DrawProjectedArea(minZ);
        DrawCentroid(minZ);

        Gizmos.matrix = originalMatrix;
    }

    void DrawDirection()
    {
        Gizmos.color = HasOcclusion ? Color.red : Color.green;
        Gizmos.DrawRay(center, -dragForceManager.Direction * occluderDistance);
    }
    void DrawProjectedPoints(float minZ)
    {
        Gizmos.color = Color.cyan;
        foreach (var v in projectedArea.projectedPoints)
        {
            Vector3 pos = v;
            pos.z = minZ;

            Gizmos.DrawSphere(pos, 0.05f);
            // Ray along the projection frame's -z axis, pointing upstream.
            Gizmos.DrawRay(pos, -Vector3.forward);
        }
    }

    void DrawProjectedArea(float minZ)
    {
        Gizmos.color = Color.blue;
        IList<Vector2> hull = projectedArea.hull;
        var hullCount = hull.Count;
        for (var i = 0; i < hullCount; i++)
        {
            Vector3 p1 = hull[i];
            // The last hull point connects back to the first to close the outline.
            Vector3 p2 = (i == hullCount - 1 ? hull[0] : hull[i + 1]);
            p1.z = p2.z = minZ;
            Gizmos.DrawLine(p1, p2);
        }
    }
    void DrawCentroid(float minZ)
    {
        Gizmos.color = Color.white;
        Vector3 centroid = projectedArea.centroid;
        centroid.z = minZ;
        Gizmos.DrawSphere(centroid, 0.1f);
    }

    partial class ProjectedArea
    {
        /// <summary>
        /// All eight corners in projection-plane coordinates, kept in vertex order for the gizmos;
        /// duplicates stay here but not in distinctProjectedPoints.
        /// </summary>
        public Vector2[] projectedPoints;
        public List<Vector2> hull;
        List<Vector2> distinctProjectedPoints;
        const int CORNER_COUNT = 8;
        public float area;
        public Vector2 centroid;
        public float minZ;
        public Matrix4x4 projectionMatrix;
        Matrix4x4 toLocalMatrix;

        public ProjectedArea()
        {
            projectedPoints = new Vector2[CORNER_COUNT];
            hull = new List<Vector2>(CORNER_COUNT);
            distinctProjectedPoints = new List<Vector2>(CORNER_COUNT);
            area = 0;
        }

        public void Update(Vector3 direction, Vector3 up, IList<Vector3> vertices, Vector3 center)
        {
            // The frame has its origin at center and its z axis along the flow, so once z is
            // dropped each point lies in a plane facing the flow.
            CalculateProjectedMatrixWithDirection(direction, up, center);
            CalculateProjectedLocalPoints(vertices);

            // The hull is built only from distinct points; area and centroid are then computed
            // from the ordered hull.
            PolygonUtils.ConvexHull(distinctProjectedPoints, hull);
            area = PolygonUtils.AreaOfSortedPolygon(hull);
            centroid = PolygonUtils.CalculateCentroid(hull);
        }

        void CalculateProjectedMatrixWithDirection(Vector3 direction, Vector3 up, Vector3 center)
        {
            rotation = Quaternion.LookRotation(direction, up);
            projectionMatrix = Matrix4x4.TRS(center, rotation, Vector3.one);
            toLocalMatrix = projectionMatrix.inverse;
        }

        void CalculateProjectedLocalPoints(IList<Vector3> vertex)
        {
            minZ = float.PositiveInfinity;
            distinctProjectedPoints.Clear();
            // Reads exactly CORNER_COUNT vertices, so the list must hold at least eight.
            for (int i = 0; i < CORNER_COUNT; i++)
            {
                var localPoint = toLocalMatrix.MultiplyPoint3x4(vertex[i]);

                // Depth is recorded before z is flattened, for gizmo placement.
                if (localPoint.z < minZ) minZ = localPoint.z;

                localPoint.z = 0;

                // x and y go through MathUtils.Truncate with 2, so corners that project onto
                // nearly the same spot can match in the Contains check that follows, as with two
                // corners lying one behind the other along the flow.
                localPoint.x = MathUtils.Truncate(localPoint.x, 2);
                localPoint.y = MathUtils.Truncate(localPoint.y, 2);
                projectedPoints[i] = localPoint;
                if (!distinctProjectedPoints.Contains(localPoint)) distinctProjectedPoints.Add(localPoint);
            }
        }
    }
}
