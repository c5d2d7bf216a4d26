/*
 * Finds the route point nearest to a position. It builds a k-d tree over the route's point
 * positions once, then records the last query's index, distance and point.
 */
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
	public class NNRoute
	{
		private readonly KDTree kdtree;
        private readonly Route route;

        public float Distance { get; private set; }
        public int Index { get; private set; }
        public RoutePoint NearestPoint { get; private set; }

        public NNRoute(Route route)
		{
            // Until FindNearest runs, Distance is infinite, Index is -1 and NearestPoint is null.
            Distance = float.PositiveInfinity;
            Index = -1;
            this.route = route;
            kdtree = KDTree.MakeFromPoints(route.Select(p => p.position).ToArray());
        }

        public void FindNearest(Vector3 pt)
        {
            kdtree.FindNearest(pt, out var index, out var distance);
            Index = index;
            Distance = distance;
            NearestPoint = route[Index];
        }
	}
}
