using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plane polygon helpers of the drag force's projected area: the convex hull of a set of points (in counter-clockwise
/// order), the area of a polygon whose vertices are in order, and its centroid.
/// </summary>
public static class PolygonUtils
{
    // Andrew's monotone chain; hull receives the hull's vertices counter-clockwise, without repeating the first.
    public static void ConvexHull(List<Vector2> points, List<Vector2> hull)
    {
        hull.Clear();
        if (points.Count < 3)
        {
            hull.AddRange(points);
            return;
        }

        List<Vector2> sorted = new List<Vector2>(points);
        sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));

        for (int i = 0; i < sorted.Count; i++)
        {
            while (hull.Count >= 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]) <= 0f)
                hull.RemoveAt(hull.Count - 1);
            hull.Add(sorted[i]);
        }

        int lower = hull.Count + 1;
        for (int i = sorted.Count - 2; i >= 0; i--)
        {
            while (hull.Count >= lower && Cross(hull[hull.Count - 2], hull[hull.Count - 1], sorted[i]) <= 0f)
                hull.RemoveAt(hull.Count - 1);
            hull.Add(sorted[i]);
        }

        hull.RemoveAt(hull.Count - 1);
    }

    // Shoelace formula.
    public static float AreaOfSortedPolygon(IList<Vector2> polygon)
    {
        return Mathf.Abs(SignedArea(polygon));
    }

    public static Vector2 CalculateCentroid(IList<Vector2> polygon)
    {
        int count = polygon.Count;
        if (count == 0)
            return Vector2.zero;

        float signedArea = SignedArea(polygon);
        if (Mathf.Abs(signedArea) < 1e-6f)
        {
            Vector2 mean = Vector2.zero;
            foreach (Vector2 p in polygon)
                mean += p;
            return mean / count;
        }

        float cx = 0f, cy = 0f;
        for (int i = 0; i < count; i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[(i + 1) % count];
            float cross = a.x * b.y - b.x * a.y;
            cx += (a.x + b.x) * cross;
            cy += (a.y + b.y) * cross;
        }
        float factor = 1f / (6f * signedArea);
        return new Vector2(cx * factor, cy * factor);
    }

    private static float SignedArea(IList<Vector2> polygon)
    {
        float sum = 0f;
        int count = polygon.Count;
        for (int i = 0; i < count; i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[(i + 1) % count];
            sum += a.x * b.y - b.x * a.y;
        }
        return 0.5f * sum;
    }

    private static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }
}
