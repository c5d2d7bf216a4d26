/*
 * Drives route creation as a chain of upstream handlers. AllLanes reports first, and a
 * LaneFromNode is then started at the reported lane and point. When that lane reports, the route
 * is reversed and published through onRouteCompleted, and a RouteVisor is shown. An edit request
 * from the visor rebuilds from the origin stream, starting a new lane at Route[0]. Each handler
 * collapses the reporting child before creating its successor.
 */
using System;
using UnityEngine;
using System.Linq;

namespace RouteCreator
{
    public class Root : Node
    {
        public event Action<Route> onRouteCompleted = null;
        public Route Route => route;
        
        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            AllLanes allLanes = Create<AllLanes>();
            allLanes.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));
            // Registered after base.Expand has run Init, so the new map keeps this handler.
            RegisterUpstreamHandler(allLanes, CreateLane);
        }
        
        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }
        
        private void CreateLane(Upstream upstream)
        {
            upstream.Node.Collapse();
            LaneFromNode lane = Create<LaneFromNode>();
            lane.Expand(new ExpandStream(upstream.LaneId, upstream.PointId));
            RegisterUpstreamHandler(lane, CompleteAndVisualizeRoute);
        }

        private void CompleteAndVisualizeRoute(Upstream upstream)
        {
            upstream.Node.Collapse();
            // Reversing the accumulated points before publishing fixes which point becomes
            // Route[0], the point RebuildWithEditableLanes later starts from.
            route.Reverse();
            onRouteCompleted?.Invoke(Route);
            CreateRouteVisor();
        }

        private void CreateRouteVisor()
        {
            RouteVisor rVisor = Create<RouteVisor>();
            rVisor.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));
            RegisterUpstreamHandler(rVisor, EditRoute);
        }

        private void EditRoute(Upstream upstream)
        {
            upstream.Node.Collapse();
            
            RebuildStream rebuildStream = RebuildStream.CreateOriginStream();
            RebuildWithEditableLanes(rebuildStream);
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            RebuildWithRouteVisor(rebuildStream);
        }
        
        public void RebuildWithRouteVisor(RebuildStream rebuildStream)
        {
            base.Rebuild(rebuildStream);
            CreateRouteVisor();
        }
        
        public void RebuildWithEditableLanes(RebuildStream rebuildStream)
        {
            // base.Rebuild re-runs Init, clearing all handlers registered before the edit.
            base.Rebuild(rebuildStream);
            LaneFromNode lane = Create<LaneFromNode>();
            // Indexing throws if the route is empty, so this needs a completed route.
            RoutePoint point = Route[0];
            rebuildStream.LaneId = point.laneId;
            rebuildStream.PointId = point.pointId;
            lane.Rebuild(rebuildStream);
            
            RegisterUpstreamHandler(lane, CompleteAndVisualizeRoute);
        }
    }
}
