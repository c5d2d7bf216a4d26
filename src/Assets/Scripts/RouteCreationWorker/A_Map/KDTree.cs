using System;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// 3-d tree over a fixed set of points (the points of a route), answering the index of the point nearest to a
    /// position and its distance.
    /// </summary>
    public class KDTree
    {
        private class KDNode
        {
            public int index;
            public int axis;
            public KDNode left;
            public KDNode right;
        }

        private readonly Vector3[] points;
        private readonly KDNode root;

        private KDTree(Vector3[] points)
        {
            this.points = points;
            int[] indices = new int[points.Length];
            for (int i = 0; i < indices.Length; i++)
                indices[i] = i;
            root = Build(indices, 0, indices.Length, 0);
        }

        public static KDTree MakeFromPoints(params Vector3[] points)
        {
            return new KDTree(points);
        }

        // Index of the nearest point (-1 for an empty tree) and its distance to pt.
        public void FindNearest(Vector3 pt, out int index, out float distance)
        {
            int best = -1;
            float bestSqr = float.PositiveInfinity;
            Search(root, pt, ref best, ref bestSqr);
            index = best;
            distance = best < 0 ? float.PositiveInfinity : Mathf.Sqrt(bestSqr);
        }

        private KDNode Build(int[] indices, int start, int end, int depth)
        {
            if (start >= end)
                return null;

            int axis = depth % 3;
            Array.Sort(indices, start, end - start, new AxisComparer(points, axis));
            int median = start + (end - start) / 2;
            return new KDNode
            {
                index = indices[median],
                axis = axis,
                left = Build(indices, start, median, depth + 1),
                right = Build(indices, median + 1, end, depth + 1)
            };
        }

        private void Search(KDNode node, Vector3 pt, ref int best, ref float bestSqr)
        {
            if (node == null)
                return;

            Vector3 p = points[node.index];
            float sqr = (p - pt).sqrMagnitude;
            if (sqr < bestSqr)
            {
                bestSqr = sqr;
                best = node.index;
            }

            float diff = pt[node.axis] - p[node.axis];
            KDNode near = diff < 0 ? node.left : node.right;
            KDNode far = diff < 0 ? node.right : node.left;
            Search(near, pt, ref best, ref bestSqr);
            if (diff * diff < bestSqr)
                Search(far, pt, ref best, ref bestSqr);
        }

        private class AxisComparer : System.Collections.Generic.IComparer<int>
        {
            private readonly Vector3[] points;
            private readonly int axis;

            public AxisComparer(Vector3[] points, int axis)
            {
                this.points = points;
                this.axis = axis;
            }

            public int Compare(int a, int b)
            {
                return points[a][axis].CompareTo(points[b][axis]);
            }
        }
    }
}
