/*
 * Builds a box around the non-trigger colliders under a parent object, aligned with the parent's
 * own axes rather than the world axes, and keeps its corners and centre in the parent's local
 * space. The constructor measures the box once, with the parent briefly moved to the origin and
 * unrotated. It then maps those local values back to world space. Later world queries call
 * CheckIfUpdateNecessary, which recomputes world corners and centre only when the parent's
 * position or rotation has changed. Size never changes after construction.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ColliderGroup
{
    const int CORNER_COUNT = 8;


    private readonly GameObject parent;
    private IList<Collider> colliders;
    private Bounds bounds;

    private Transform parentTransform => parent.transform;

    /// <summary>
    /// Returns the internal array itself, so a caller writing into it changes the stored corners
    /// until the next recompute.
    /// </summary>
    public Vector3[] WorldCorners
    {
        get
        {
            CheckIfUpdateNecessary();
            return worldCorners;
        }
    }

    public Vector3[] LocalCorners => localCorners;

    public ColliderGroup(GameObject parent, IList<Collider> colliders)
    {
        this.parent = parent;
        this.bounds = new Bounds();

        this.worldCorners = new Vector3[CORNER_COUNT];
        this.localCorners = new Vector3[CORNER_COUNT];

        this.colliders = colliders;

        CalculateBoundsAndCorners();
    }

    /// <summary>
    /// Collects colliders from active children only, because GetComponentsInChildren is called
    /// without includeInactive.
    /// </summary>
    public ColliderGroup(GameObject parent, LayerMask layerMask) : this(parent, GetColliders(parent, layerMask))
    {

    }
    /// <summary>
    /// ~0 sets every bit, so colliders on all layers qualify.
    /// </summary>
    public ColliderGroup(GameObject parent) : this(parent, GetColliders(parent, ~0))
    {

    }

    private static Collider[] GetColliders(GameObject parent, LayerMask layerMask)
    {
        return parent.GetComponentsInChildren<Collider>()
            .Where(c => !c.isTrigger && layerMask.IsLayerInLayerMask(c.gameObject.layer))
            .ToArray();
    }

    private void CalculateBoundsAndCorners()
    {
        // Collider bounds are world-axis boxes, so the parent is briefly reset to the origin with
        // no rotation to make them line up with the parent's axes. The saved pose must be restored
        // before CalculateWorldValues, or world values would be computed for the reset pose.
        Quaternion tempRotation = parentTransform.rotation;
        Vector3 tempPosition = parentTransform.position;

        parentTransform.rotation = Quaternion.identity;
        parentTransform.position = Vector3.zero;

        {
            SetBoundsWithoutRotation();
            SetCornersWithoutRotation();
            GetLocalValuesBeforeResetRotation();
        }


        parentTransform.rotation = tempRotation;
        parentTransform.position = tempPosition;

        CalculateWorldValues();
    }

    private void SetBoundsWithoutRotation()
    {
        // With no colliders, the box is zero-sized at the origin.
        if (colliders.Count <= 0)
        {
            bounds.SetMinMax(Vector3.zero, Vector3.zero);
        }
        else
        {
            // Seeding from the first collider, instead of encapsulating into the default box,
            // keeps the origin out of the result.
            Bounds firstBounds = colliders[0].bounds;
            bounds.size = firstBounds.size;
            bounds.center = firstBounds.center;

            for (int i = 1; i < colliders.Count; i++)
            {
                bounds.Encapsulate(colliders[i].bounds);
            }
        }
    }

    /// <summary>
    /// The ordinal encodes the corner as bits: 4 means max x (right), 2 means max y (upper) and 1
    /// means max z (front). For example, UpperRightBack = 4+2 = 6.
    /// </summary>
    public enum CornerIndex
    {
        LowerLeftBack,
        LowerLeftFront,
        UpperLeftBack,
        UpperLeftFront,
        LowerRightBack,
        LowerRightFront,
        UpperRightBack,
        UpperRightFront
    }

    private void SetCornersWithoutRotation()
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        SetCorner(CornerIndex.LowerLeftBack, min.x, min.y, min.z);
        SetCorner(CornerIndex.LowerLeftFront, min.x, min.y, max.z);


        SetCorner(CornerIndex.UpperLeftBack, min.x, max.y, min.z);
        SetCorner(CornerIndex.UpperLeftFront, min.x, max.y, max.z);


        SetCorner(CornerIndex.LowerRightBack, max.x, min.y, min.z);
        SetCorner(CornerIndex.LowerRightFront, max.x, min.y, max.z);


        SetCorner(CornerIndex.UpperRightBack, max.x, max.y, min.z);
        SetCorner(CornerIndex.UpperRightFront, max.x, max.y, max.z);
    }

    private void SetCorner(CornerIndex index, float x, float y, float z)
    {
        // Vector3 is a struct, so the element is copied, edited and written back.
        Vector3 corner = worldCorners[(int)index];
        corner.x = x; corner.y = y; corner.z = z;
        worldCorners[(int)index] = corner;
    }

    private void GetLocalValuesBeforeResetRotation()
    {
        // Runs while the parent is still at the reset pose, so these local values line up with the
        // parent's axes.
        localCenter = parentTransform.InverseTransformPoint(bounds.center);
        for (int i = 0; i < CORNER_COUNT; i++)
        {
            localCorners[i] = parentTransform.InverseTransformPoint(worldCorners[i]);
        }
    }

    /// <summary>
    /// MUST BE CALLED *AFTER* ROTATION IS ALREADY SET
    /// </summary>
    private void CalculateWorldValues()
    {
        bounds.center = parentTransform.TransformPoint(localCenter);
        for (int i = 0; i < CORNER_COUNT; i++)
        {
            worldCorners[i] = parentTransform.TransformPoint(localCorners[i]);
        }
    }

    private void CheckIfUpdateNecessary()
    {
        Vector3 parentPosition = parentTransform.position;
        Quaternion parentRotation = parentTransform.rotation;
        // Until the first recompute through this check, lastPosition and lastRotation hold their
        // default values.
        if (parentPosition != lastPosition || parentRotation != lastRotation)
        {
            CalculateWorldValues();
            lastPosition = parentPosition;
            lastRotation = parentRotation;
        }
    }

    public Vector3 GetPoint(float x, float y, float z)
    {
        CheckIfUpdateNecessary();
        return GetPoint(x, y, z, worldCorners);
    }

    /// <summary>
    /// Local corners are fixed at construction, so no update check is needed.
    /// </summary>
    public Vector3 GetLocalPoint(float x, float y, float z)
    {
        return GetPoint(x, y, z, localCorners);
    }

    /// <summary>
    /// Each fraction is clamped to 0..1 and scales one box edge starting from LowerLeftBack. For
    /// example, (1,0,0) gives LowerRightBack, (0.5,0.5,0.5) gives the centre, and x = 1.5 is
    /// treated as 1.
    /// </summary>
    private Vector3 GetPoint(float x, float y, float z, IList<Vector3> corners)
    {
        x = Mathf.Clamp01(x);
        y = Mathf.Clamp01(y);
        z = Mathf.Clamp01(z);
        var lowerLeftBack = corners[(int)CornerIndex.LowerLeftBack];
        var lowerRightBack = corners[(int)CornerIndex.LowerRightBack];
        var upperLeftBack = corners[(int)CornerIndex.UpperLeftBack];
        var lowerLeftFront = corners[(int)CornerIndex.LowerLeftFront];

        Vector3 leftToRight = (lowerRightBack - lowerLeftBack) * x;
        Vector3 bottomToTop = (upperLeftBack - lowerLeftBack) * y;
        Vector3 backToFront = (lowerLeftFront - lowerLeftBack) * z;
        return leftToRight + bottomToTop + backToFront + lowerLeftBack;
    }
    public Vector3 GetCorner(CornerIndex index)
    {
        CheckIfUpdateNecessary();
        return worldCorners[(int)index];
    }

    public Vector3 GetLocalCorner(CornerIndex index)
    {
        return localCorners[(int)index];
    }

    public Vector3 GetCenter()
    {
        CheckIfUpdateNecessary();
        return bounds.center;
    }

    public Vector3 LocalCenter => localCenter;

    /// <summary>
    /// Gives the size measured in the parent-aligned frame at construction. It is not re-measured
    /// when the parent rotates.
    /// </summary>
    public Vector3 GetSize()
    {
        return bounds.size;
    }

    public float GetWidth()
    {
        return bounds.size.x;
    }

    public float GetHeight()
    {
        return bounds.size.y;
    }

    public float GetLegth()
    {
        return bounds.size.z;
    }

    public Bounds GetBounds()
    {
        CheckIfUpdateNecessary();
        return bounds;
    }

    public bool IsInBounds(Vector3 point)
    {
        {
            // Tests the point in the parent's local frame by briefly moving the box centre to
            // localCenter, then restoring the world centre.
            Vector3 localPoint = parent.transform.InverseTransformPoint(point);
            Vector3 originalCenter = bounds.center;
            bounds.center = localCenter;
            bool isPointsInside = bounds.Contains(localPoint);
            bounds.center = originalCenter;
            return isPointsInside;
        }
    }

    /// <summary>
    /// Parent pose at the last recompute, compared against in CheckIfUpdateNecessary.
    /// </summary>
    private Vector3 lastPosition;
    private Quaternion lastRotation;
    private Vector3[] worldCorners = null;
    private Vector3[] localCorners = null;
    private Vector3 localCenter;
}
