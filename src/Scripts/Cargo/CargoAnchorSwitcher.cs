/*
 * Anchors a cargo manager to the parent body using stored Cargo.Settings. Anchor reparents the
 * manager, points its FixedJoint at the parent Rigidbody and reconfigures it. Release hides the
 * anchor and empties the cargo.
 */
using UnityEngine;

namespace VehicleDynamics {
    public class CargoAnchorSwitcher : MonoBehaviour {

        [SerializeField]
        private Cargo.Settings settings;

        public float Payload {
            get { return settings.payload; }
        }
        
        // Use this for initialization
        void Start() {
            // Searches the parent and its descendants, which includes this object's siblings, and
            // skips inactive objects by default.
            var cargo = transform.parent.GetComponentInChildren<CargoManager>();
            if (cargo != null) cargo.Reconfigure(settings);
        }

        public void Anchor(CargoManager cargoManager) {
            // The manager stays inactive while it is reparented and its joint is retargeted, and
            // is reactivated before Reconfigure runs.
            gameObject.SetActive(true);
            cargoManager.gameObject.SetActive(false);

            var joint = cargoManager.GetComponent<FixedJoint>();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(transform, cargoManager.transform);

            var rb = transform.parent.GetComponent<Rigidbody>();
            joint.connectedBody = rb;

            cargoManager.gameObject.SetActive(true);
            cargoManager.Reconfigure(settings);
        }

        public void Release(CargoManager cargoManager) {
            gameObject.SetActive(false);
            cargoManager.EmptySuddenly();
        }
    }
}
