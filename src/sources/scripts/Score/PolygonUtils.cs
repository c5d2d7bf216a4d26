// The project's plane polygon helpers used by the drag force: convex hull, area and centroid of a hull.
using System.Collections.Generic;
using UnityEngine;

public static class PolygonUtils
{
    // Monotone chain: writes into hull the convex hull of points, counter-clockwise, without repeating the first point.
    public static void ConvexHull(List<Vector2> points, List<Vector2> hull)
    {
        hull.Clear();
        if (points.Count < 3)
        {
            hull.AddRange(points);
            return;
        }

        var sorted = new List<Vector2>(points);
        sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));

        var result = new Vector2[sorted.Count * 2];
        int k = 0;
        for (int i = 0; i < sorted.Count; i++)
        {
            while (k >= 2 && Cross(result[k - 2], result[k - 1], sorted[i]) <= 0) k--;
            result[k++] = sorted[i];
        }
        for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--)
        {
            while (k >= lower && Cross(result[k - 2], result[k - 1], sorted[i]) <= 0) k--;
            result[k++] = sorted[i];
        }

        for (int i = 0; i < k - 1; i++) hull.Add(result[i]);
    }

    // Shoelace formula over the points in order.
    public static float AreaOfSortedPolygon(IList<Vector2> polygon)
    {
        float twiceArea = 0;
        int n = polygon.Count;
        for (int i = 0; i < n; i++)
        {
            Vector2 p = polygon[i];
            Vector2 q = polygon[(i + 1) % n];
            twiceArea += p.x * q.y - q.x * p.y;
        }
        return Mathf.Abs(twiceArea) * 0.5f;
    }

    // Area centroid of the polygon; the mean of the points when it has no area.
    public static Vector2 CalculateCentroid(IList<Vector2> polygon)
    {
        int n = polygon.Count;
        if (n == 0) return Vector2.zero;

        float twiceArea = 0, cx = 0, cy = 0;
        for (int i = 0; i < n; i++)
        {
            Vector2 p = polygon[i];
            Vector2 q = polygon[(i + 1) % n];
            float cross = p.x * q.y - q.x * p.y;
            twiceArea += cross;
            cx += (p.x + q.x) * cross;
            cy += (p.y + q.y) * cross;
        }

        if (Mathf.Abs(twiceArea) < 1e-6f)
        {
            Vector2 sum = Vector2.zero;
            for (int i = 0; i < n; i++) sum += polygon[i];
            return sum / n;
        }
        return new Vector2(cx / (3 * twiceArea), cy / (3 * twiceArea));
    }

    static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }
}
