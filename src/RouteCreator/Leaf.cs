/*
 * Shows one lane point as a clickable marker and sends each click to the parent as an Upstream
 * carrying this leaf's lane and point. Its LeafUI is placed from the point and the ground normal
 * found by a short downward raycast. The UI is shown, hidden and destroyed together with this
 * node.
 */
using UnityEngine;
using RouteCreator.UI;
using UnityEngine.Assertions;

namespace RouteCreator
{
    public class Leaf : Node 
    {
        [SerializeField]
        private LeafUI ui = null;
        [SerializeField]
        private float offset = 0.1f;
        /// <summary>
        /// The ray is offset * securityMargin long, so the defaults start it 0.1 above the point
        /// and reach 0.11 down, 0.01 below the point.
        /// </summary>
        [SerializeField]
        private float securityMargin = 1.1f;

        public void SetSprite(Sprite newSprite) 
        {
            ui.SetSprite(newSprite);
        }

        protected override void Init()
        {
            base.Init();
            ui.name   = name;
            ui.Canvas = dependencySolver.GetCanvas();
        }

        protected internal override void Expand(ExpandStream expandStream)
        {
            base.Expand(expandStream);
            Vector3    p    = GetPosition();
            Quaternion rot  = GetRotation();
            Vector3    up = CalculateUp(p);
            // up is the negated normal, so p - up is p plus the normal; on flat ground the UI sits
            // at p + (0, 1, 0).
            Vector3    down = p - up;
            Draw(down, rot);
        }

        protected virtual Vector3 GetPosition()
        {
            return MyPoint.point;
        }

        protected virtual Quaternion GetRotation()
        {
            Vector3    p    = GetPosition();
            Vector3    up = CalculateUp(p);
            // Faces the UI along the negated normal, straight down on flat ground.
            return Quaternion.LookRotation(up);
        }
        
        protected Vector3 CalculateUp(Vector3 point)
        {
            Vector3 n = Vector3.up;
            Ray     r = new Ray(point + offset * Vector3.up, Vector3.down);
            bool    b = Physics.Raycast(r, out RaycastHit hit, offset * securityMargin);
            
            if (b)
            {
                n = hit.normal;
            }

            // With no hit the result is (0, -1, 0), as for flat ground.
            return -n;
        }
        
        public void OnClick()
        {
            EvaluateRouteUpstream(new Upstream(this, LaneId, PointId));
        }

        protected internal override void EvaluateRouteUpstream(Upstream upstream)
        {
            Parent.EvaluateRouteUpstream(upstream);
        }
        
        protected void Draw(Vector3 point, Quaternion rotation)
        {
            ui.SetPositionAndRotation(point, rotation);
        }

        private void OnEnable()
        {
            if (ui != null) ui.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            if (ui != null) ui.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            if (ui != null) Destroy(ui.gameObject);
        }
    }
}
