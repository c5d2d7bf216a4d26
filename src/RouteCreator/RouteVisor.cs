/*
 * Shows a finished route read-only, with a PointLeaf at its first and last entries and a line
 * through every entry's position. Only the last leaf has a handler: clicking it opens an
 * EditRoutePopup, whose reports go to the parent with this node as sender. Expand needs at least
 * one route entry; with exactly one, both leaves mark the same point.
 */
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    public class RouteVisor : Node
    {
        [SerializeField]
        private Sprite firstNodeSprite = null;
        [SerializeField]
        private Sprite lastNodeSprite = null;
        [SerializeField]
        private LineRenderer render = null;
        
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            
            DrawFirstPoint();
            DrawLastPoint();
            DrawRender();
        }
        
        private void DrawFirstPoint()
        {
            RoutePoint first = route[0];
            
            PointLeaf leaf = Create<PointLeaf>();
            leaf.SetPointInfo(first);
            leaf.SetSprite(firstNodeSprite);
            // Point ids 0 and 1 only label the two leaves; they are not lane indices.
            leaf.Expand(new ExpandStream(MEANINGLESS_ID, 0));
        }
        
        private void DrawLastPoint()
        {
            RoutePoint last = route[route.Count - 1]; 
            
            PointLeaf leaf = Create<PointLeaf>();
            leaf.SetPointInfo(last);
            leaf.SetSprite(lastNodeSprite);
            leaf.Expand(new ExpandStream(MEANINGLESS_ID, 1));
            RegisterUpstreamHandler(leaf, OpenEdit);
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }
        
        private void OpenEdit(Upstream upstream)
        {
            EditRoutePopup editRoutePopup = Create<EditRoutePopup>();
            editRoutePopup.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));
            // The popup's result is not handled here; it is only forwarded upward.
            RegisterUpstreamHandler(editRoutePopup, UpwardEvaluation);
        }

        private void UpwardEvaluation(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }

        private void DrawRender()
        {
            render.positionCount = route.Count;
            render.SetPositions(route.Select(p => p.position).ToArray());
        }
    }
}
