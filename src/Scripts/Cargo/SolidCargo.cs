// A solid load carried by a body (a machine's bucket): its mass is added to the body's rigidbody and its weight pulls where the load lies.
using UnityEngine;

namespace VehicleDynamics
{
    public class SolidCargo : BaseSolidCargo
    {
        private Rigidbody body;
        private float tare;

        public override Type CargoType => Type.Bucket;

        public override float Mass => mass;

        public override Rigidbody CargoBody => body;

        public override void Init()
        {
            body = GetComponentInParent<Rigidbody>();
            if (body != null)
            {
                tare = body.mass;
            }
            SetMass(0f);
        }

        // The body's inertia grows with the load.
        public override void SetMass(float m)
        {
            mass = Mathf.Max(0f, m);
            if (body != null) body.mass = tare + mass;
        }

        // Gravity already pulls the load's mass at the body's centre of mass; pulling it where the load lies instead adds its torque.
        private void FixedUpdate()
        {
            if (body == null || mass <= 0f) return;
            Vector3 weight = Physics.gravity * mass;
            body.AddForceAtPosition(weight, transform.position);
            body.AddForceAtPosition(-weight, body.worldCenterOfMass);
        }
    }
}
