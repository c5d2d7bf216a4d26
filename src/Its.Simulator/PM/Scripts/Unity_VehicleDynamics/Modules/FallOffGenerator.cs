/*
 * Decides when a motorcycle should fall over, and makes it fall by switching off the lean helper
 * and applying roll torque. Each Update reads speed, brake and steering inputs, lean input and the
 * grip of the first two wheels into fields, then tests the enabled fall conditions and may set
 * doFallOff. FixedUpdate applies the torque on every physics step while that flag stays set. A
 * FilteredSignalEdge smooths doFallOff into IsFallOff; on its rising and falling pulses, the
 * rigidbody velocity limits are swapped and restored and OnFallOff or OnGetUp is raised.
 * SetVehiclePhysics must run before Update, because it sets the vehicle and creates the filter.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.InputRouting;

namespace VehicleDynamics
{
    [RequireComponent(typeof(MotorcycleLeanWorkarround))]
    public class FallOffGenerator : MonoBehaviour, IVehiclePhysicsReliant, IFallOff
    {
        private MotorcycleLeanWorkarround leanController;
        private VehicleBase vehicle;

        [SerializeField]
        private ForceMode mode = ForceMode.Acceleration;
        [SerializeField]
        private float fallOffAcceleration;
        [SerializeField]
        private float fallOffMaxDepenetrarion = 2;
        [SerializeField]
        private float fallOffMaxAngularVelocity = 2;

        private bool doFallOff = false;
        private bool doGetUp = false;

        [SerializeField]
        private float maxSpeed = 120.0f / Utils.MeterPerSecond2KilometerPerHour;

        [SerializeField]
        public bool checkFallOff = true;
        [SerializeField]
        public bool checkFrontBrake = true;
        [SerializeField]
        public bool checkRearBrake = true;
        [SerializeField]
        public bool checkHandlebar = true;
        [SerializeField]
        public bool checkLean = true;
        [SerializeField]
        public bool checkCollision = true;
        [SerializeField]
        public bool checkBrakesWithLowGrip = true;
        /// <summary>
        /// The speed thresholds here are in m/s: 8.33 is about 30 km/h, 11.11 is 40 km/h, 13.9 is
        /// 50 km/h, 22.22 is 80 km/h and 2.78 is 10 km/h.
        /// </summary>
        public float startingSpeedForHandlerbarFallOff = 8.33f;
        public float handlerbarDeadZoneFallOff = 0f;

        /// <summary>
        /// Reads the filtered signal, not doFallOff directly, so it lags the flag by the filter set
        /// up in SetVehiclePhysics.
        /// </summary>
        public bool IsFallOff { get { return flankedFallenOff.FilteredSignal; } }

        public event System.Action OnFallOff;
        public event System.Action OnGetUp;

        public void FallOff()
        {
            doFallOff = true;
        }

        public void GetUp()
        {
            doGetUp = true;
        }

        /// <summary>
        /// The torque is applied again on every physics step until DoGetUp clears doFallOff.
        /// </summary>
        public void FixedUpdate()
        {
            if (doFallOff)
            {
                DoFallOff();
            }
        }

        private void DoFallOff()
        {
            leanController.doKeepVertical = false;
            leanController.enabled = false;
            // sign holds whatever value the last evaluated check wrote. The collision check writes
            // none, so it keeps the value from the check before it.
            vehicle.cachedRigidbody.AddRelativeTorque(0f, 0f, sign * fallOffAcceleration, mode);
        }
        private float sign;

        private float maxDepenetrarionCached;
        private float maxAngularVelocityCached;

        private float frontBrake;
        private float rearBrake;
        private float speed;
        private float lean;
        private float handlebar;
        private float grip;

        private FilteredSignalEdge flankedFallenOff;

        public void Update()
        {
            // Events run before the new checks, so a fall detected in this frame reaches the
            // filter on the next Update.
            UpdateEvents();
            GetInputs();

            if (CheckFallOffSituation())
            {
                doFallOff = true;
            }

            if (doGetUp)
            {
                DoGetUp();
            }
        }

        private void UpdateEvents()
        {
            // HighPulse marks the filtered signal switching on and LowPulse switching off. The
            // rigidbody limits are cached and replaced on the first and restored on the second.
            flankedFallenOff.Update(doFallOff);
            if (flankedFallenOff.HighPulse)
            {
                maxDepenetrarionCached = vehicle.cachedRigidbody.maxDepenetrationVelocity;
                vehicle.cachedRigidbody.maxDepenetrationVelocity = fallOffMaxDepenetrarion;
                maxAngularVelocityCached = vehicle.cachedRigidbody.maxAngularVelocity;
                vehicle.cachedRigidbody.maxAngularVelocity = fallOffMaxAngularVelocity;
            }

            if (flankedFallenOff.LowPulse)
            {
                vehicle.cachedRigidbody.maxDepenetrationVelocity = maxDepenetrarionCached;
                vehicle.cachedRigidbody.maxAngularVelocity = maxAngularVelocityCached;
            }

            if (flankedFallenOff.HighPulse && OnFallOff != null)
            {
                OnFallOff();
            }

            if (flankedFallenOff.LowPulse && OnGetUp != null)
                OnGetUp();
        }

        private void GetInputs()
        {
            speed = vehicle.speed;
            // Input bus values are scaled by 10000, so 9500 becomes 0.95.
            frontBrake = vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Brake) / 10000f;
            rearBrake = vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Handbrake) / 10000f;
            lean = leanController.LeanInput;
            handlebar = vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Steering) / 10000f;

            // A wheel with no ground material counts as full grip, 1.
            float leftWheelRoadGrip = vehicle.wheelState[0].groundMaterial != null ? vehicle.wheelState[0].groundMaterial.grip : 1f;
            float rightWheelRoadGrip = vehicle.wheelState[1].groundMaterial != null ? vehicle.wheelState[1].groundMaterial.grip : 1f;
            grip = 0.5f * (leftWheelRoadGrip + rightWheelRoadGrip);
        }

        private bool CheckFallOffSituation()
        {
            if (!checkFallOff)
                return false;
            // Once the bike has fallen, no new condition is tested until the filtered signal
            // drops.
            if (IsFallOff)
                return false;
            // The checks run in this order and stop at the first one that returns true, which also
            // decides the final value of sign.
            return
                (checkFrontBrake && CheckFrontBrakeSituation())
                || (checkRearBrake && CheckRearBrakeSituation())
                || (checkHandlebar && CheckHandlebarSituation())
                || (checkLean && CheckLeanSituation())
                || (checkCollision && CheckCollisionSituation())
                || CheckBrakesWithLowGrip();
        }

        private bool CheckFrontBrakeSituation()
        {
            if (!checkFrontBrake) return false;
            sign = 1f;
            return frontBrake > 0.9f && speed > 11.11f;
        }

        private bool CheckRearBrakeSituation()
        {
            if (!checkRearBrake) return false;
            sign = 1f;
            return rearBrake > 0.85f && speed > 22.22f;
        }

        private bool CheckHandlebarSituation()
        {
            if (!checkHandlebar) return false;
            // The limit shrinks as speed rises. Before scaling it is 1 when standing still, 0.5 at
            // half of maxSpeed and 0 at maxSpeed, so faster riding allows less steering.
            float handlebarLimit = 1f - speed / maxSpeed;
            handlebarLimit = MathUtils.Scale(handlebarLimit, 0, 1, handlerbarDeadZoneFallOff, 1f);
            sign = Mathf.Sign(handlebar);
            return speed > startingSpeedForHandlerbarFallOff && Mathf.Abs(handlebar) > handlebarLimit;
        }

        private bool CheckLeanSituation()
        {
            if (!checkLean) return false;
            // Lean falls use ten times the torque factor of the other checks and roll against the
            // sign of the lean input.
            sign = lean > 0 ? -10f : 10f;
            // Near-full lean triggers either above 22.22 m/s on grip below 0.9, or above 13.9 m/s
            // on grip below 0.3.
            return Mathf.Abs(lean) > 0.95f && ((speed > 22.22f && grip < 0.9f) || (speed > 13.9f && grip < 0.3f));
        }

        private bool CheckCollisionSituation()
        {
            if (!checkCollision) return false;
            // Compares the squared impact speed, so the threshold is an impact speed of about
            // 11.1.
            return vehicle.localImpactVelocity.sqrMagnitude > 123.45f;
        }

        private bool CheckBrakesWithLowGrip()
        {
            if (!checkBrakesWithLowGrip) return false;
            sign = 1f;
            // Either brake above 0.6 is enough when grip is below 0.71 and speed is above 2.78
            // m/s.
            return speed > 2.78f && grip < 0.71f && (frontBrake > 0.6f || rearBrake > 0.6f);
        }

        /// <summary>
        /// Clearing both flags stops the torque at the next FixedUpdate; IsFallOff drops after the
        /// filter delay, and OnGetUp fires on that pulse.
        /// </summary>
        private void DoGetUp()
        {
            leanController.doKeepVertical = true;
            leanController.doAngularSpeed = true;
            leanController.enabled = true;
            doFallOff = false;
            doGetUp = false;
        }

        public void SetVehiclePhysics(VehicleBase v)
        {
            this.vehicle = v;
            this.leanController = GetComponent<MotorcycleLeanWorkarround>();
            flankedFallenOff = new FilteredSignalEdge(0.1f, 0.1f);
        }
    }
}
