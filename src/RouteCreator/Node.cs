/*
 * Base class for a tree of MonoBehaviour nodes. A parent wires a child with Create, then calls
 * Expand or Rebuild. Either call stores the lane and point ids, looks up MyLane and MyPoint in the
 * shared lanes array, renames the game object and resets the handler map through Init. Results
 * travel back up as an Upstream passed to the parent's EvaluateRouteUpstream. The parent
 * dispatches it to whichever handler it registered for the sending node. Handlers must be
 * registered after Init, because Init replaces the map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RouteCreator
{
    public abstract class Node : MonoBehaviour
    {
        /// <summary>
        /// Marks an id as unset; SetId skips the lane or point lookup when it sees this value.
        /// </summary>
        public const int MEANINGLESS_ID = -1;

        [SerializeField]
        private string prefix = string.Empty;

        public int LaneId { get; private set; } = MEANINGLESS_ID;
        public int PointId { get; private set; } = MEANINGLESS_ID;
        public Node Parent { get; private set; }

        protected Route route;
        protected IRouteEditor routeEditor;
        protected IDependencySolver dependencySolver = null;
        protected TSLaneInfo[] lanes;
        /// <summary>
        /// Keyed by the child node instance that will report upstream, so a handler fires only for
        /// the exact node it was registered with.
        /// </summary>
        private Dictionary<Node, UpstreamHandler> upstreamHandlerMap;

        protected TSLaneInfo MyLane { get; private set; }
        protected TSPoints MyPoint { get; private set; }

        protected delegate void UpstreamHandler(Upstream upstream);

        /// <summary>
        /// Must run before Expand or Rebuild, since SetId indexes lanes and Create&lt;T&gt; uses
        /// dependencySolver.
        /// </summary>
        protected internal void Create(Node parent, Route route, IRouteEditor routeEditor, TSLaneInfo[] lanes, DependencySolver dependencySolver)
        {
            Parent = parent;
            this.route = route;
            this.routeEditor = routeEditor;
            this.lanes = lanes;
            this.dependencySolver = dependencySolver;
        }
        
        protected internal virtual void Expand(ExpandStream expandStream)
        {
            SetId(expandStream.LaneId, expandStream.PointId);
            SetName();
            Init();
        }

        private void SetId(int laneId, int pointId)
        {
            LaneId = laneId;
            PointId = pointId;
            // Example: lane 2 with point -1 sets MyLane to lanes[2] and leaves MyPoint as it was;
            // MyPoint also needs MyLane to be non-null.
            if (LaneId != MEANINGLESS_ID) MyLane = lanes[laneId];
            if (MyLane != null && PointId != MEANINGLESS_ID) MyPoint = MyLane.points[pointId];
        }

        private void SetName()
        {
            name = $"{prefix}: Lane: {LaneId} Point: {PointId}";
        }

        protected virtual void Init()
        {
            // Replacing the map drops every earlier registration, so overrides must call this
            // before registering children.
            upstreamHandlerMap = new Dictionary<Node, UpstreamHandler>();
        }
        
        protected void RegisterUpstreamHandler(Node node, UpstreamHandler handler)
        {
            // Dictionary.Add throws ArgumentException if the same node is registered twice.
            upstreamHandlerMap.Add(node, handler);
        }
        
        protected void ExecuteUpstreamHandler(Upstream upstream)
        {
            // An Upstream from a node with no registered handler is ignored without error.
            if (upstreamHandlerMap.ContainsKey(upstream.Node))
            {
                upstreamHandlerMap[upstream.Node].Invoke(upstream);
            }
        }
        
        protected internal abstract void EvaluateRouteUpstream(Upstream upstream);

        protected internal virtual void Rebuild(RebuildStream rebuildStream)
        {
            SetId(rebuildStream.LaneId, rebuildStream.PointId);
            SetName();
            Init();
        }
        
        protected T Create<T>() where T : Node
        {
            return dependencySolver.Create<T>(this);
        }

        protected Node GetRoot()
        {
            Node node = this;
            // Follows Parent links until a node has none; returns this when there is no parent.
            for(; node.Parent != null; node = node.Parent)
            { }

            return node;
        }
        
        protected internal void Collapse()
        {
            // Unity destroys the game object at the end of the current frame, not immediately.
            Destroy(gameObject);
        }
    }
    
    public struct ExpandStream
    {
        public int LaneId { get; set; }
        public int PointId { get; set; }

        public ExpandStream(int laneId, int pointId)
        {
            LaneId = laneId;
            PointId = pointId;
        }
    }

    public struct RebuildStream
    {
        public int RebuildIndex { get; set; }
        public int LaneId { get; set; }
        public int PointId { get; set; }

        public RebuildStream(int rebuildIndex, int laneId, int pointId)
        {
            RebuildIndex = rebuildIndex;
            LaneId = laneId;
            PointId = pointId;
        }

        /// <summary>
        /// Starting stream for a rebuild from the root: index 0 and no lane or point.
        /// </summary>
        public static RebuildStream CreateOriginStream()
        {
            return new RebuildStream(0, Node.MEANINGLESS_ID, Node.MEANINGLESS_ID);
        }
    }

    public struct Upstream
    {
        public Node Node { get; private set; }
        public int LaneId { get; set; }
        public int PointId { get; set; }

        public Upstream(Node node, int laneId, int pointId)
        {
            Node = node;
            LaneId = laneId;
            PointId = pointId;
        }

        /// <summary>
        /// Lets each forwarding node overwrite the sender, so the parent's handler lookup matches
        /// its direct child.
        /// </summary>
        public void SetUpstreamNode(Node node)
        {
            Node = node;
        }
    }
}
