/*
 * Draws the assigned Route as editor gizmos: lines between consecutive points and spheres at each
 * point, each layer switched by its own flag and colored by its own field.
 */
using UnityEngine;

namespace RouteCreator
{
    public class RouteGizmos : MonoBehaviour
    {
        public Route route;
        public float nodeSize = 0.5f;
        public Color nodeColor = Color.white;
        public Color edgeColor;

        public bool drawNodes;
        public bool drawEdges;
        public bool drawId;
        public bool drawDirection;
        
        public void SetRoute(Route route)
        {
            this.route = route;
        }
        
        private void OnDrawGizmos()
        {
            if (route == null) return;
            DrawEdges();
            DrawNodes();
            DrawLabels();
        }

        private void DrawEdges()
        {
            if (!drawEdges) return;
            Gizmos.color = edgeColor;
            // Stopping at Count - 1 keeps i + 1 in range; a route with zero or one point draws no
            // lines.
            for (int i = 0; i < route.Count - 1; i++)
            {
                Vector3 nodeA = route[i].position;
                Vector3 nodeB = route[i + 1].position;
                Gizmos.DrawLine(nodeA, nodeB);
            }
        }
        
        private void DrawNodes()
        {
            if (!drawNodes) return;
            Gizmos.color = nodeColor;
            for (int i = 0; i < route.Count; i++)
            {
                Vector3 node = route[i].position;
                Gizmos.DrawSphere(node, nodeSize);
            }
        }
        
        private void DrawLabels()
        {
            if (!drawId) return;
            for (int i = 0; i < route.Count; i++)
            {
                RoutePoint point = route[i];
            }
        }

        private string GetLabel(RoutePoint point, int id)
        {
            string label = string.Empty;
            // Example: id 4 with drawDirection on and direction None gives "4 N".
            if (drawId) label += $"{id} ";
            // Takes only the first letter of the enum name.
            if (drawDirection) label += point.direction.ToString()[0];
            return label;
        }
    }
}
