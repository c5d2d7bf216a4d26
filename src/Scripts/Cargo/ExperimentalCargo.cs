/*
 * Attaches a separate rigidbody of the given mass to the parent's rigidbody with a fixed joint,
 * holding the load at an adjustable point. Init creates the rigidbody and joint when they are
 * missing, hides them from saving and editing, and connects them. Update then reapplies the
 * anchors and the mass every frame, so edited field values take effect.
 */
using UnityEngine;

namespace VehicleDynamics {
    public partial class ExperimentalCargo : MonoBehaviour {

        public float mass = 1000;

        private FixedJoint joint;
        private Rigidbody parentRb;
        private Rigidbody rb;
        
        private void OnEnable() {
            Init();
        }

        public void Init() {
            if (rb == null) parentRb = GetComponentInParent<Rigidbody>();
            
            if (rb == null) rb = gameObject.AddComponent<Rigidbody>();
            rb.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            SetMass(mass);

            if (joint == null) joint = gameObject.AddComponent<FixedJoint>();
            joint.hideFlags = HideFlags.DontSaveInEditor | HideFlags.NotEditable;
            joint.autoConfigureConnectedAnchor = false;
            joint.anchor = Vector3.zero;
            
            SetLocalPosition(localPosition);
            joint.connectedBody = parentRb;
        }

        public void SetMass(float m) {
            // Mass is floored at 0.0001, so a zero or negative value never reaches the rigidbody.
            m = Mathf.Max(0.0001f, m);
            mass = m;
            rb.mass = m;
        }

        private void Update() {
            joint.connectedAnchor = localPosition;
            joint.anchor = anchor;
            rb.mass = mass;
        }

        public void SetLocalPosition(Vector3 localPosition) {
            this.localPosition = localPosition;
            joint.connectedAnchor = localPosition;
        }

        private void OnDrawGizmos() {
            if (parentRb == null) return;

            // Draws the connected point in the parent's local space and the anchor in this
            // object's local space, matching how the joint reads each.
            Gizmos.matrix = parentRb.transform.localToWorldMatrix;
            Gizmos.DrawSphere(localPosition, 0.1f);
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawSphere(anchor, 0.1f);
        }
    }
}
