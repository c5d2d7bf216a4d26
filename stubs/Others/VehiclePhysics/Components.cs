// Stand-in for Vehicle Physics Pro (VehiclePhysics): wheel colliders, ground materials and the add-on components the project reads or tunes.
using UnityEngine;

namespace VehiclePhysics
{
    public class VPWheelCollider : MonoBehaviour
    {
        public float radius = 0.4f;
        public Transform wheelTransform;
        public Transform suspensionTransform;
        public Transform caliperTransform;

        // Rotation state, advanced by whoever spins the wheel (Spin).
        public float angularVelocity;
        public float angularPosition;
        public float steerAngle;

        internal void Spin(float deltaTime) => angularPosition += angularVelocity * deltaTime;
    }

    [System.Serializable]
    public class GroundMaterial
    {
        public enum SurfaceType { Hard, Soft }

        public float grip = 1f;
        public float drag;
        public VPGroundMarksRenderer marksRenderer;
        public VPGroundParticleEmitter particleEmitter;
        public PhysicMaterial physicMaterial;
        public SurfaceType surfaceType = SurfaceType.Hard;
        public object customData;
    }

    // What a wheel touches: the collider's physic material.
    public class GroundMaterialHit
    {
        public PhysicMaterial physicMaterial;
        public Collider collider;
    }

    public class VPGroundMarksRenderer : MonoBehaviour { }

    public class VPGroundParticleEmitter : MonoBehaviour { }

    public class VPGroundMaterialManager : MonoBehaviour
    {
        public GroundMaterial[] groundMaterials = new GroundMaterial[0];
        public GroundMaterial fallbackGroundMaterial;

        // The ground material of the hit's physic material; the fallback when none matches.
        public GroundMaterial GetGroundMaterial(VehicleBase vehicle, GroundMaterialHit groundHit)
        {
            foreach (GroundMaterial m in groundMaterials)
                if (m != null && m.physicMaterial == groundHit.physicMaterial) return m;
            return fallbackGroundMaterial;
        }
    }

    // Input component of VPP that reads the keyboard; the project turns it off and writes the bus itself.
    public class VPStandardInput : VehicleBehaviour { }

    public class VPAudio : VehicleBehaviour
    {
        public class Wheels
        {
            public float skidMinSlip = 2f;
            public float skidMaxSlip = 7f;
            public float skidIntensity = 1f;
            public float skidRatioChangeRate = 40f;
        }

        public Wheels wheels = new Wheels();
    }

    public class VPTelemetry : VehicleBehaviour
    {
        public bool showData;
        public bool enableHotKey = true;
    }

    // Liquid in a tank: the vehicle's body carries its mass; the liquid's centre sloshes off the tank's middle
    // (localPosition) as a damped pendulum pushed by the vehicle's horizontal acceleration, within the tank, damped by
    // viscosityFactor, and the momentum its sloshing takes or gives back acts on the body there.
    public class VPLiquidCargo : VehicleBehaviour
    {
        public float maxCargoMass = 1000f;
        public float fillLevel;
        public float viscosityFactor = 1f;
        public Vector3 localPosition;
        public Vector3 tankerSize;
        public Vector3 liquidOffset;

        const float Stiffness = 4f;
        Vector3 liquidVelocity, lastVelocity;
        float tare = -1f;

        public float cargoMass => maxCargoMass * (fillLevel < 0f ? 0f : fillLevel > 1f ? 1f : fillLevel);

        // Attached to the vehicle, as again after a respawn (which disables the vehicle to reposition it), the liquid
        // starts at rest with the body.
        public override void OnEnableVehicle()
        {
            liquidOffset = liquidVelocity = Vector3.zero;
            if (vehicle.cachedRigidbody != null) lastVelocity = vehicle.cachedRigidbody.velocity;
        }

        public override void FixedUpdateVehicle()
        {
            Rigidbody rb = vehicle.cachedRigidbody;
            if (rb == null) return;
            float dt = Time.fixedDeltaTime;
            if (tare < 0f) { tare = rb.mass; lastVelocity = rb.velocity; }
            rb.mass = tare + cargoMass;
            Transform t = vehicle.cachedTransform;
            Vector3 acceleration = t.InverseTransformDirection(rb.velocity - lastVelocity) / dt;
            Vector3 pull = Stiffness * liquidOffset + viscosityFactor * 0.01f * liquidVelocity;
            Vector3 a = -acceleration - pull, was = liquidVelocity;
            a.y = 0f;
            liquidVelocity += a * dt;
            liquidOffset += liquidVelocity * dt;
            // The tank's walls stop the liquid.
            if (Mathf.Abs(liquidOffset.x) > tankerSize.x / 2f) { liquidOffset.x = Mathf.Sign(liquidOffset.x) * tankerSize.x / 2f; liquidVelocity.x = 0f; }
            if (Mathf.Abs(liquidOffset.z) > tankerSize.z / 2f) { liquidOffset.z = Mathf.Sign(liquidOffset.z) * tankerSize.z / 2f; liquidVelocity.z = 0f; }
            rb.AddForceAtPosition(t.TransformDirection((was - liquidVelocity) * cargoMass / dt), t.TransformPoint(localPosition + liquidOffset));
            lastVelocity = rb.velocity;
        }
    }

    // Suspension that adapts to load; AdjustNow recomputes the ride height at once (counted so callers can observe it).
    public class VPDynamicSuspension : VehicleBehaviour
    {
        public bool ignoreEngineState;
        public int adjustments;

        public void AdjustNow() => adjustments++;
    }

    // Joint to another vehicle (trailer hitch); otherAnchor is the anchor point on the other vehicle.
    public class VPVehicleJoint : MonoBehaviour
    {
        public Transform otherAnchor;
    }
}

namespace VehiclePhysics.Utility
{
    public class MatchInertia : MonoBehaviour
    {
        public Rigidbody otherRigidbody;
        public float matchInertiaFactor = 1f;
    }
}
