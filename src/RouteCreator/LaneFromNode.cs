/*
 * Draws one lane from a given start point as a tree of child nodes. It creates a first leaf at
 * PointId, a middle leaf for each point up to the second-to-last, a LastPoint child for the final
 * point and its connectors, and a line through the points from PointId on. Each child's report
 * comes back through EvaluateRouteUpstream and runs the handler registered for that child.
 * Clicking the first or a middle leaf opens a confirm popup, and confirming it writes this lane's
 * span into the route. A report from LastPoint adds the connector to the next lane plus this span
 * before forwarding to the parent. Rebuild draws the same children but passes the shared rebuild
 * stream on to LastPoint.
 */
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    public class LaneFromNode : Node
    {
        [SerializeField]
        private LineRenderer lineRenderer = null;
        [SerializeField]
        private Sprite firstNodeSprite = null;
        [SerializeField]
        private Sprite middleNodeSprite = null;
    
        /// <summary>
        /// Set by DrawFirstNode; its PointId is the start index of every span this node adds to the
        /// route, so it must be drawn before any return handler runs.
        /// </summary>
        private Node firstNode;

        
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            DrawFirstNode(PointId);
            DrawMiddleNodes(PointId);
            DrawLastNode();
            DrawLine(PointId);
        }
        
        private void DrawFirstNode(int fromPointId)
        {
            AlignLeaf leaf       = Create<AlignLeaf>();
            leaf.SetSprite(firstNodeSprite);
            leaf.Expand(new ExpandStream(LaneId, fromPointId));

            firstNode = leaf;
            RegisterUpstreamHandler(firstNode, CreateConfirmFromMiddlePoint);
        }
        
        private void DrawMiddleNodes(int fromPointId)
        {
            // Stops before the final index because LastPoint draws that point. Example: 5 points
            // and fromPointId 1 give middle leaves at 2 and 3; with fromPointId 3 or more, none
            // are drawn.
            for (int i = fromPointId + 1; i < MyLane.points.Length - 1; i++)
            {
                Leaf leaf = Create<Leaf>();
                leaf.SetSprite(middleNodeSprite);
                leaf.Expand(new ExpandStream(LaneId, i));
                RegisterUpstreamHandler(leaf, CreateConfirmFromMiddlePoint);
            }
        }

        private void DrawLastNode()
        {
            LastPoint lastPoint = Create<LastPoint>();
            // LastPoint receives no point id and takes the lane's last index itself.
            lastPoint.Expand(new ExpandStream(LaneId, MEANINGLESS_ID));
            RegisterUpstreamHandler(lastPoint, ReturnAllPoints);
        }
        
        private void DrawLine(int fromPointId)
        {
            // Skip keeps points from the start on, so 5 points and fromPointId 1 give a 4-position
            // line over points 1 to 4.
            Vector3[] nodes        = MyLane.points.Skip(fromPointId).Select(p => p.point).ToArray();
            lineRenderer.positionCount = nodes.Length;
            lineRenderer.SetPositions(nodes);
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }
        
        private void CreateConfirmFromMiddlePoint(Upstream upstream)
        {
            ConfirmPopup confirmPopup = Create<ConfirmPopup>();
            confirmPopup.Expand(new ExpandStream(upstream.LaneId, upstream.PointId));
            RegisterUpstreamHandler(confirmPopup, ReturnPointsFromMiddle);
            SetConfirmPopup(confirmPopup);
        }
        
        private void SetConfirmPopup(ConfirmPopup confirmPopup)
        {
            ConfirmPopupUI confirmPopupUi = confirmPopup.GetComponentInChildren<ConfirmPopupUI>();
            if (confirmPopupUi != null) confirmPopupUi.Subtitle = "locution_1700";
        }

        private void ReturnPointsFromMiddle(Upstream upstream)
        {
            // upstream.Node is the confirm popup that reported; it is collapsed before the route
            // is readied and given this lane's span from the first node to the confirmed point.
            upstream.Node.Collapse();
            // ConfirmPopup
            route.BeReadyForANewRoute();
            route.Add(MyLane, LaneId, firstNode.PointId, upstream.PointId);
            // Marks this node as the sender so the parent's handler for this child is the one that
            // runs.
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
        
        private void ReturnAllPoints(Upstream upstream)
        {
            // upstream.LaneId still holds the next lane chosen below, which selects the connector;
            // First throws if no connector leads there.
            TSLaneConnector connector = MyLane.connectors.First(c => c.nextLane == upstream.LaneId);
            route.Add(connector);
            route.Add(MyLane, LaneId, firstNode.PointId, upstream.PointId);

            // The connector is added before this lane's span, then LaneId is rewritten so the
            // parent sees the report as coming from this lane.
            upstream.LaneId = LaneId;
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            // La cantidad de leafs intermedios es la cantidad de puntos del carril menos los dos puntos de inicio y fin del carril
            base.Rebuild(rebuildStream);
            DrawFirstNode(PointId);
            DrawMiddleNodes(PointId);
            
            // Dibujo el último nodo obligatoriamente porque volvemos a seleccionar un carril para construir, pero la próxima ruta puede ser uno de los connectors del
            // último nodo
            LastPoint lastPoint = Create<LastPoint>();
            // The same stream object is reused, so its RebuildIndex travels on to LastPoint while
            // its lane and point are overwritten.
            rebuildStream.LaneId = LaneId;
            rebuildStream.PointId = MEANINGLESS_ID;
            lastPoint.Rebuild(rebuildStream);
            RegisterUpstreamHandler(lastPoint, ReturnAllPoints);
            
            DrawLine(PointId);
        }
    }
}
