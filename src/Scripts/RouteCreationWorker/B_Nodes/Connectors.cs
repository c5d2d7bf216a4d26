/*
 * Expands a node into one child lane per connector leaving its lane, skipping any connector whose
 * target lane already appears among its ancestors so the tree cannot cycle. It registers itself
 * upstream before passing the request on to its parent.
 */
using System.Collections.Generic;

namespace RouteCreator
{
    public class Connectors : Node
    {
        private List<Node> connectors;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            DrawConnectors();
        }

        private void DrawConnectors()
        {
            connectors = new List<Node>();
            foreach (var connector in MyLane.connectors)
            {
                if (!CheckLoopSafety(connector.nextLane)) continue;
                var newLane = this.Create<LaneWithOnlyStartNode>();
                newLane.Expand(new ExpandStream(connector.nextLane, -1));
                connectors.Add(newLane);
            }
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        private bool CheckLoopSafety(int laneId)
        {
            // The walk starts at Parent, so this node's own LaneId is not compared.
            for (var p = Parent; p != null; p = p.Parent)
            {
                if (p.LaneId == laneId)
                    return false;
            }
            return true;
        }

    }
}
