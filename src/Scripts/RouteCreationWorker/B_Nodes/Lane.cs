/*
 * Expands a lane into leaf nodes at its first and last points, plus evenly spaced points whose
 * density pointPercentage sets, then registers itself upstream.
 */
using UnityEngine;

namespace RouteCreator
{
    public class Lane : Node
	{	
        [SerializeField]
        [Range(0, 1)]
        private float pointPercentage = 1f;
        
        protected internal override void Expand(ExpandStream expandStream)
		{
            base.Expand(expandStream);
			
            this.Create<Leaf>().Expand(new ExpandStream(LaneId, 0));
			var count = MyLane.points.Length;
			this.Create<Leaf>().Expand(new ExpandStream(LaneId, count - 1));
            
			var max = (int) (count * pointPercentage);
			if(max == 0) return;

			// For example, 10 points at 0.3 give max 3 and a step of 3, so leaves go at 3, 6 and
			// 9; the guard above keeps this from dividing by zero.
			var mod = count / max;
			
			for (var i = mod; i < MyLane.points.Length; i += mod)
			{
				this.Create<Leaf>().Expand(new ExpandStream(LaneId, i));
			}
		}
		
        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            upstream.SetUpstreamNode(this);
            Parent.EvaluateRouteUpstream(upstream);
        }
	}
}
