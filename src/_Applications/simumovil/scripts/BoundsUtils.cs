// The project's BoundsUtils: whether a vehicle's box lies in a bus stop's box, each box given in its own transform's space.
using UnityEngine;

public static class BoundsUtils
{
    /// <summary>True when every corner of <paramref name="inner"/> (local to innerTransform) lies in <paramref name="outer"/> (local to outerTransform).</summary>
    public static bool Contains(Bounds outer, Transform outerTransform, Bounds inner, Transform innerTransform)
    {
        foreach (var corner in Corners(inner))
        {
            if (!outer.Contains(ToOuterSpace(corner, outerTransform, innerTransform)))
                return false;
        }
        return true;
    }

    /// <summary>True when at least one corner of <paramref name="inner"/> lies in <paramref name="outer"/>.</summary>
    public static bool ContainsAny(Bounds outer, Transform outerTransform, Bounds inner, Transform innerTransform)
    {
        foreach (var corner in Corners(inner))
        {
            if (outer.Contains(ToOuterSpace(corner, outerTransform, innerTransform)))
                return true;
        }
        return false;
    }

    private static Vector3 ToOuterSpace(Vector3 innerPoint, Transform outerTransform, Transform innerTransform)
    {
        var world = innerTransform != null ? innerTransform.TransformPoint(innerPoint) : innerPoint;
        return outerTransform != null ? outerTransform.InverseTransformPoint(world) : world;
    }

    private static Vector3[] Corners(Bounds b)
    {
        var min = b.min;
        var max = b.max;
        return new[]
        {
            new Vector3(min.x, min.y, min.z), new Vector3(max.x, min.y, min.z),
            new Vector3(min.x, max.y, min.z), new Vector3(max.x, max.y, min.z),
            new Vector3(min.x, min.y, max.z), new Vector3(max.x, min.y, max.z),
            new Vector3(min.x, max.y, max.z), new Vector3(max.x, max.y, max.z)
        };
    }
}
