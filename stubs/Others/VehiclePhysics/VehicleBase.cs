// Stand-in for Vehicle Physics Pro (VehiclePhysics): VehicleBase, the vehicle component holding the data bus, the wheels and the blocks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        public enum WheelPos { Default = 0, Left = 0, Right = 1 }

        public enum VehicleSleepCriteria { Disabled, Relaxed, Strict }

        public class WheelState
        {
            public VPWheelCollider wheelCol;
            public GroundMaterial groundMaterial;
            public TireFriction tireFriction = new TireFriction();
            public bool grounded;
            public float steerAngle;
            public float angularVelocity;
            public float brakeTorque;
            public float combinedTireSlip;
            public float normalizedLoad;
            public float suspensionCompression;
            public Vector2 tireForce;
        }

        // Made by each vehicle, not copied from its prefab (VPP does not serialize it).
        [NonSerialized] public DataBus data = new DataBus();
        public WheelState[] wheelState = new WheelState[0];
        public float wheelSleepVelocity = 0.2f;
        public VehicleSleepCriteria vehicleSleepCriteria = VehicleSleepCriteria.Relaxed;

        readonly Dictionary<Type, object> internalObjects = new Dictionary<Type, object>();
        readonly List<VehicleBehaviour> behaviours = new List<VehicleBehaviour>();

        // Collisions: while disableContactProcessing is set, contacts are ignored. An impact (relative speed over
        // impactThreshold m/s) raises onImpact; every contact raises onRawCollision.
        public bool disableContactProcessing;
        public float impactThreshold = 0.6f;
        public Collider lastContactedCollider;
        public Vector3 localImpactPosition;
        public Vector3 localImpactVelocity;
        public event Action onImpact;
        public event Action onRawCollision;

        // Forward speed in m/s (negative when reversing): each step, the rigidbody's velocity along the vehicle's forward
        // axis when it has one; else as set.
        public float speed;

        public int wheelCount => wheelState.Length;

        public Transform cachedTransform => transform;

        Rigidbody rigidbodyCache;

        // The vehicle's rigidbody, looked up once.
        public Rigidbody cachedRigidbody
        {
            get
            {
                if (rigidbodyCache == null) rigidbodyCache = GetComponent<Rigidbody>();
                return rigidbodyCache;
            }
        }

        // Position of a wheel in the vehicle's local space.
        public Vector3 GetWheelLocalPosition(VPWheelCollider wheel) => cachedTransform.InverseTransformPoint(wheel.transform.position);

        // Wheels are laid out two per axle (left, right); a vehicle with one wheel per axle overrides this.
        public virtual int GetWheelIndex(int axle, WheelPos position = WheelPos.Default)
        {
            int index = axle * 2 + (position == WheelPos.Right ? 1 : 0);
            return index < wheelState.Length ? index : -1;
        }

        public virtual int GetAxleCount() => wheelState.Length / 2;

        // On start the vehicle takes its wheels (one state each) in the order CollectWheels gives.
        public void Awake()
        {
            if (wheelState.Length > 0) return;
            VPWheelCollider[] wheels = CollectWheels();
            wheelState = new WheelState[wheels.Length];
            for (int i = 0; i < wheels.Length; i++)
                wheelState[i] = new WheelState { wheelCol = wheels[i] };
        }

        // True while the vehicle is enabled (after Awake has taken its wheels).
        public bool initialized { get; private set; }

        public void OnEnable() => initialized = true;

        public void OnDisable() => initialized = false;

        // The wheel colliders under the vehicle, in hierarchy order.
        protected virtual VPWheelCollider[] CollectWheels() => GetComponentsInChildren<VPWheelCollider>(true);

        public TireFriction GetWheelTireFriction(int wheelIndex) => wheelState[wheelIndex].tireFriction;

        public void SetWheelTireFriction(int wheelIndex, TireFriction friction) => wheelState[wheelIndex].tireFriction = friction;

        public void AddWheelBrakeTorque(int wheelIndex, float torque) => wheelState[wheelIndex].brakeTorque += torque;

        public void OnCollisionEnter(Collision collision)
        {
            if (disableContactProcessing) return;
            lastContactedCollider = collision.collider;
            Vector3 point = collision.contactCount > 0 ? collision.GetContact(0).point : cachedTransform.position;
            localImpactPosition = cachedTransform.InverseTransformPoint(point);
            localImpactVelocity = cachedTransform.InverseTransformDirection(collision.relativeVelocity);
            onRawCollision?.Invoke();
            if (localImpactVelocity.magnitude >= impactThreshold) onImpact?.Invoke();
        }

        // Tells the vehicle its colliders or bodies changed: the cached rigidbody is looked up again.
        public void NotifyCollidersChanged() => rigidbodyCache = null;

        // Moves the vehicle to a pose, at rest.
        public void Reposition(Vector3 position, Quaternion rotation)
        {
            Rigidbody rb = cachedRigidbody;
            if (rb != null)
            {
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
            }
            cachedTransform.position = position;
            cachedTransform.rotation = rotation;
            foreach (WheelState w in wheelState)
            {
                w.angularVelocity = 0f;
                w.brakeTorque = 0f;
            }
        }

        // The blocks (Engine, Gearbox, Retarder...) by type; null when the vehicle has none.
        public object GetInternalObject(Type type)
        {
            return internalObjects.TryGetValue(type, out object obj) ? obj : null;
        }

        protected void SetInternalObject(Type type, object obj) => internalObjects[type] = obj;

        internal void AddBehaviour(VehicleBehaviour behaviour)
        {
            if (!behaviours.Contains(behaviour)) behaviours.Add(behaviour);
            behaviour.vehicle = this;
            behaviour.OnEnableVehicle();
        }

        internal void RemoveBehaviour(VehicleBehaviour behaviour)
        {
            if (behaviours.Remove(behaviour)) behaviour.OnDisableVehicle();
        }

        // One simulation step: the vehicle updates its own state and the data bus, then its behaviours run.
        protected virtual void DoUpdateVehicle() { }

        public void FixedUpdate()
        {
            Rigidbody rb = cachedRigidbody;
            if (rb != null) speed = Vector3.Dot(rb.velocity, cachedTransform.forward);
            DoUpdateVehicle();
            foreach (VehicleBehaviour behaviour in behaviours.ToArray())
                if (behaviour.enabled) behaviour.FixedUpdateVehicle();
        }

        public void Update()
        {
            foreach (VehicleBehaviour behaviour in behaviours.ToArray())
                if (behaviour.enabled) behaviour.UpdateVehicle();
        }
    }

    // A component that works on a vehicle: the vehicle calls it back each step.
    public class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle;

        // Attaches to the vehicle above it when enabled, as VPP's behaviours do.
        public void OnEnable()
        {
            VehicleBase target = vehicle != null ? vehicle : GetComponentInParent<VehicleBase>();
            if (target != null) AttachTo(target);
        }

        public void OnDisable()
        {
            if (vehicle != null) vehicle.RemoveBehaviour(this);
        }

        public virtual void OnEnableVehicle() { }
        public virtual void OnDisableVehicle() { }
        public virtual void FixedUpdateVehicle() { }
        public virtual void UpdateVehicle() { }

        // Attaches this behaviour to a vehicle.
        internal void AttachTo(VehicleBase target)
        {
            if (vehicle != null && vehicle != target) vehicle.RemoveBehaviour(this);
            target?.AddBehaviour(this);
        }
    }
}
