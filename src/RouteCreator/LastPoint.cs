/*
 * Handles the end of one lane by drawing a leaf at its final point and a Connectors child for
 * choosing the next lane. Choosing a connector collapses it and redraws the last leaf with the
 * remove sprite, now wired to a remove confirmation. It also expands a LaneFromNode for the chosen
 * lane. Reports from that lane go up with PointId set to this lane's last index. Confirming
 * removal destroys every child and expands this node again from its own lane and point. Rebuild
 * follows the stored route: it rebuilds the next lane found there, or draws connectors when no
 * later lane exists.
 */
using UnityEngine;

namespace RouteCreator
{
    public class LastPoint : Node
    {
        [SerializeField]
        private Sprite lastNodeSprite = null;
        [SerializeField]
        private Sprite removeNodeSprite = null;
        
        /// <summary>
        /// Replaced on every DrawLastNode call; the previous leaf is collapsed first when switching
        /// to the remove sprite.
        /// </summary>
        private Node lastNode;

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            DrawLastNode(lastNodeSprite);
            DrawConnectors();
        }

        
        private void DrawLastNode(Sprite sprite)
        {
            // The last index of the lane, e.g. 5 points give pointId 4.
            int   pointId = MyLane.points.Length - 1;
            Leaf leaf = Create<Leaf>();
            leaf.SetSprite(sprite);
            leaf.Expand(new ExpandStream(LaneId, pointId));

            lastNode = leaf;
        }

        private void DrawConnectors()
        {
            Connectors connectors = Create<Connectors>();
            connectors.Expand(new ExpandStream(LaneId, MEANINGLESS_ID));
            RegisterUpstreamHandler(connectors, CreateSelectedLane);
        }
        
        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            ExecuteUpstreamHandler(upstream);
        }
        
        private void CreateSelectedLane(Upstream upstream)
        {
            
            // upstream.Node is the Connectors child; it is collapsed so a chosen lane replaces the
            // choice list.
            upstream.Node.Collapse();
            DrawLastNodeAsRemoveNode();
            // The upstream carries the chosen lane and its entry point, which become the new
            // lane's start.
            DrawSelectedLane(upstream.LaneId, upstream.PointId);
        }
        
        private void DrawSelectedLane(int lId, int pId)
        {
            LaneFromNode lane = Create<LaneFromNode>();
            lane.Expand(new ExpandStream(lId, pId));
            RegisterUpstreamHandler(lane, UpwardEvaluation);
        }
        
        private void DrawLastNodeAsRemoveNode()
        {
            lastNode.Collapse();
            DrawLastNode(removeNodeSprite);
            RegisterUpstreamHandler(lastNode, ConfirmRemoveLane);
        }
        
        private void UpwardEvaluation(Upstream upstream)
        {
            // Sets PointId to this lane's last index so LaneFromNode.ReturnAllPoints ends this
            // lane's span there, while LaneId keeps the next lane for the connector lookup.
            upstream.PointId = MyLane.points.Length - 1;
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
        
        private void ConfirmRemoveLane(Upstream upstream)
        {
            ConfirmPopup confirmPopup = Create<ConfirmPopup>();
            RegisterUpstreamHandler(confirmPopup, DestroyExpandedLaneAndReset);
            confirmPopup.Expand(new ExpandStream(MEANINGLESS_ID, MEANINGLESS_ID));
            SetConfirmPopup(confirmPopup);
        }
        
        private void SetConfirmPopup(ConfirmPopup confirmPopup)
        {
            ConfirmPopupUI confirmPopupUi = confirmPopup.GetComponentInChildren<ConfirmPopupUI>();
            if (confirmPopupUi != null) confirmPopupUi.Subtitle = "locution_1699";
        }
        
        private void DestroyExpandedLaneAndReset(Upstream upstream)
        {
            // Destruye el carril expandido y las conexiones
            // Vuelve a expandir el carril original
            foreach (Transform ch in transform)
            {
                Destroy(ch.gameObject);
            }
            // Vuelve a expandir este carril, ya que tiene la información de los puntos que son comunes con respecto al carril que había elegido
            Expand(new ExpandStream(LaneId, PointId));
        }

        protected internal override void Rebuild(RebuildStream rebuildStream)
        {
            base.Rebuild(rebuildStream);
            // In rebuild the lane is already chosen, so the last leaf starts out as the remove
            // leaf.
            DrawLastNode(removeNodeSprite);
            RegisterUpstreamHandler(lastNode, ConfirmRemoveLane);

            int lastIndexRebuildHasBeen = rebuildStream.RebuildIndex;
            lastIndexRebuildHasBeen = SearchRebuildIndexOfNextLane(lastIndexRebuildHasBeen);
            
            // Si no hubo un siguiente carril en la ruta, entonces sólo dibujo la conexión, sino reconstruyo el próximo carril de la ruta
            if (lastIndexRebuildHasBeen == MEANINGLESS_ID)
            {
                DrawConnectors();
            }
            else
            {
                // The found entry gives the next lane and the point it enters at.
                RoutePoint rp = route[lastIndexRebuildHasBeen];
                int        lId     = rp.laneId;
                int        pId     = rp.pointId;
                
                LaneFromNode lane = Create<LaneFromNode>();
                RegisterUpstreamHandler(lane, UpwardEvaluation);

                // The stream is advanced to the found index so the next lane continues the search
                // from there.
                rebuildStream.RebuildIndex = lastIndexRebuildHasBeen;
                rebuildStream.LaneId = lId;
                rebuildStream.PointId = pId;
                lane.Rebuild(rebuildStream);
            }
        }

        /// <summary>
        /// Scans the route from the given index and returns the first entry whose laneId is set and
        /// differs from this lane. Entries with laneId MEANINGLESS_ID are skipped. Example: from
        /// index 0 with LaneId 3 and entries on lanes 3, 3, MEANINGLESS_ID and 7, it returns 3. It
        /// returns MEANINGLESS_ID when nothing matches.
        /// </summary>
        private int SearchRebuildIndexOfNextLane(int currentRebuildIndex)
        {
            for (; currentRebuildIndex < route.Count; currentRebuildIndex++)
            {
                RoutePoint rp          = route[currentRebuildIndex];
                bool       isLaneId    = rp.laneId != MEANINGLESS_ID;
                
                if (isLaneId)
                {
                    bool isOtherLaneId = rp.laneId != LaneId;

                    if (isOtherLaneId)
                    {
                        return currentRebuildIndex;
                    }
                }
            }

            return MEANINGLESS_ID;
        }
    }
}
