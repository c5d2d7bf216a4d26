/*
 * Forwards upstream route evaluation straight to its parent without registering itself, and
 * exposes the inherited route editor.
 */
using UnityEngine;

namespace RouteCreator
{
    public class EditRoutePopup : Node
    {
        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            Parent.EvaluateRouteUpstream(upstream);
        }

        public IRouteEditor Editor
        {
            get { return routeEditor; }
        }
    }
}
