/*
 * Replaces the physics package's own balancing for a two-wheeler with a custom lean model. Each
 * physics step it steers the front wheel from handlebar input plus a lean correction, steers the
 * rear wheel against the lean, and applies torque back toward upright. It also toggles roll
 * freezing, derives a target lean from the seat-sensor and inclinometer values plus the camera's
 * yaw, and imposes a yaw rate and side force from lean and speed. The component starts disabled
 * and is enabled only by SetVehiclePhysics. The camera transform arrives later through the camera
 * service's ready event, and until then the target lean is not updated.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehiclePhysics;

namespace VehicleDynamics
{

    public class MotorcycleLeanWorkarround : MonoBehaviour, IVehicleReliant, IMotorcycleLean
    {
        [Inject]
        private IInputService _inputService;

        public int inputActionId;

        [SerializeField]
        private float maxSpeed = 120f / Utils.MeterPerSecond2KilometerPerHour;

		public bool doConstraints = true;
		public float threshold = 0.1f;

		public bool doAngularSpeed = true;
		public float maxAngularSpeed = 7f;
		public float minSpeedToDoAngularSpeed = 2f;
		public float sideForceFactor = 1f;
		public float angularSpeedFactor = 1f;
		public float brakeThreshold = 0.65f;

		public bool doKeepVertical = true;
		public float keepVerticalFactor = 1f;
		public ForceMode mode = ForceMode.VelocityChange;

		public float counterSteerMaxTurn = 0f;

		public float desiredInclination = 0f;

        public AnimationCurve m_HandleBarCurve;
		public AnimationCurve m_InclinationCurve;

		public WheelTurn frontWheel;
		
		public WheelTurn rearWheel;

		public float maxSteerBackAngle = 7f;
		public float maxSteerFrontAngleForInclinationHelp = 10f;

		public float bodyInclinationMultiplier = 0.5f;
		public float headInclinationMultiplier = 0.5f;

		public float headPitchDeadzone = 10f;
		public float inclinationDeadzone = 0.1f;

		private VPTwoWheelController motorcycle;
		private IVehicleInput input;
        private Rigidbody rb;
        private Transform cameraTransform;
		public bool counterSteering = false;
		public float desiredCounterSteerInclination = 0; 

		public float seatSensorLeanFactor = 1;
		public float inclinometerLeanFactor = 0;

		// LEAN INPUTS
		public float LeanBasedOnSeatSensors { get; set; }
		public float LeanBasedOnInclinometer { get; set; }
		public float LeanInput { get; set; }
        public float BankAngle { get; private set; }

        private float handlebarSteer;
        public float SpeedNorm { get; private set; }
        public float MaxSpeed { get { return maxSpeed; } set { } }

        private float steerRawValue;
		public float SteerInput { set { steerRawValue = value; } }

        private float LeanRaw;

        
        private void Awake()
        {
            desiredCounterSteerInclination = 0;
            // Keeps FixedUpdate from running before SetVehiclePhysics has set motorcycle and rb.
            enabled = false;
        }

        [Inject]
        private void Resolve(IInputService inputService, IAWSCameraService cameraService)
        {
            _inputService = inputService;
            cameraService.OnServiceReady += OnServiceReady;
        }

        private void OnServiceReady(IService service)
        {
            // GetComponentInChildren also checks the main camera object itself.
            cameraTransform = ((IAWSCameraService) service).MainCamera.GetComponentInChildren<Camera>().transform;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            SetVehiclePhysics(vehicle.VehicleBase);
        }

        public void SetVehiclePhysics(VehicleBase v)
        {
            // A direct cast, so any other VehicleBase type throws InvalidCastException here.
            motorcycle = (VPTwoWheelController)v;
            rb = motorcycle.cachedRigidbody;
            // The controller's own upright and equilibrium assistance is switched off, and
            // KeepVertical applies the upright torque instead.
            motorcycle.forceKeepVertical = false;
            motorcycle.equilibriumFactor = 0;
            motorcycle.autoEquilibrium = false;

			// Caches the rear wheel's slot in wheelState for UpdateRearWheel.
			rearWheel.index = motorcycle.GetWheelIndex (1, VehicleBase.WheelPos.Default);

			enabled = true;
		}
		
        public void FixedUpdate()
        {
            if (!motorcycle.initialized)
                return;
            
            // The steering steps read LeanInput from the previous step, because LeanInput is only
            // advanced on the last line.
            UpdateFrontWheel();
            KeepVertical();
            float speed = motorcycle.speed;
            SpeedNorm = speed / maxSpeed;
            UpdateRearWheel();
            UpdateConstraints();
            LeandBasedOnCamera();
            UpdateAngularSpeed();
			// MoveTowards limits each step to Time.deltaTime × (inclinometerLeanFactor +
			// seatSensorLeanFactor). With the defaults (0 + 1) and a 0.02 s fixed step, LeanInput
			// moves at most 0.02 per step, so a full swing from 0 to 1 takes one second.
			LeanInput = Mathf.MoveTowards(LeanInput, desiredInclination, Time.deltaTime * (inclinometerLeanFactor + seatSensorLeanFactor));
		}

		private void KeepVertical()
		{
			BankAngle = QuaternionUtils.GetRoll(motorcycle.cachedTransform.localRotation); 
			if(doKeepVertical)
				rb.AddRelativeTorque(-keepVerticalFactor * BankAngle * Vector3.forward, mode);
		}

        private void UpdateConstraints()
        {
            if (!doConstraints)
                return;

            // While lean input exceeds threshold, rotation about Z is frozen; otherwise all
            // constraints are cleared.
            if (Mathf.Abs(LeanInput) > threshold)
            {
                
                rb.constraints = RigidbodyConstraints.FreezeRotationZ;
            }
            else
            {
                rb.constraints = RigidbodyConstraints.None;
            }

            float keyboardInput = _inputService.GetAxis(inputActionId);
		}

        private void LeandBasedOnCamera()
        {
            if (cameraTransform != null)
            {
                LeanRaw = LeanBasedOnInclinometer * inclinometerLeanFactor + LeanBasedOnSeatSensors * seatSensorLeanFactor;
                // Body lean within ±inclinationDeadzone contributes 0. Head yaw contributes at
                // most ±1 before the multipliers are applied.
                desiredInclination = FilteredLean(LeanRaw) * bodyInclinationMultiplier 
                    + NormalizeAngle(cameraTransform.localEulerAngles.y) * headInclinationMultiplier;
            }
        }

        private void UpdateAngularSpeed()
        {
            // The angular velocity cap is set on every step, even when doAngularSpeed is off.
            rb.maxAngularVelocity = maxAngularSpeed;
            if (!doAngularSpeed)
                return;

            // LeanInput 1 maps to a 30° lean.
            float inclination = LeanInput * 30;
			float speed = motorcycle.speed;
			bool isInMotion = speed > minSpeedToDoAngularSpeed;
			bool isBraking = input.FrontBrake() > brakeThreshold || input.RearBrake() > brakeThreshold;
			if (isInMotion || isBraking)
			{
				// Ramps the effect from 0 at minSpeedToDoAngularSpeed up to 1 at three units above
				// it.
				float speedWeight = Mathf.InverseLerp(minSpeedToDoAngularSpeed, minSpeedToDoAngularSpeed + 3f, speed);
				var inclinationTan = Mathf.Tan(inclination * Mathf.Deg2Rad);
				// Uses the coordinated-turn yaw rate g·tan(lean)/speed, with 0 at or below speed
				// 1. For example, lean 15° (tan 0.268) at speed 10 gives 0.263 rad/s.
				var desiredTurnFactor = speed > 01f ? 9.81f * inclinationTan / speed : 0;
				desiredTurnFactor *= speedWeight;
				var angularSpeed = desiredTurnFactor * angularSpeedFactor * m_InclinationCurve.Evaluate(SpeedNorm);
				var localAngularSpeed = transform.InverseTransformDirection (rb.angularVelocity);
				localAngularSpeed.y = angularSpeed;
				// Only the local yaw component is overwritten; pitch and roll rates are kept.
				rb.angularVelocity = transform.TransformDirection (localAngularSpeed);

				// mass × speed × yaw rate is the centripetal force for that turn, applied sideways
				// along local right.
				var desiredForce = rb.mass * speed * desiredTurnFactor;
				var adjustedDesiredForce = desiredForce * sideForceFactor * m_InclinationCurve.Evaluate(SpeedNorm) ;
				rb.AddRelativeForce(Vector3.right * adjustedDesiredForce);
			}
        }

		private void UpdateFrontWheel()
		{
			var speed = motorcycle.speed;
			var steer = steerRawValue;
			// The handlebar curve scales the raw steer at the current speed ratio. When the curve
			// gives 0 or less, the steer is dropped entirely, unless counterSteering is set.
			if (counterSteering || m_HandleBarCurve.Evaluate(speed / maxSpeed) > 0)
			{
				steer *= m_HandleBarCurve.Evaluate(speed / maxSpeed);
			}
			else
				steer = 0;
			// The lean correction is expressed as a fraction of the controller's max steer angle.
			// For example, LeanInput 0.5 × 10 × curve 1 / 35 ≈ 0.143.
			var fix = LeanInput * maxSteerFrontAngleForInclinationHelp * m_InclinationCurve.Evaluate(speed / maxSpeed) / motorcycle.maxSteerAngle;
			steer += fix;
			// Written to channel 0, id 0 of the data bus.
			SetData(0, 0, steer);
		}

		private void SetData(int channel, int id, float value)
		{
			// Integer encoding with the same factor of 10000 used by the other data-bus writers.
			int intValue = Utils.Float2ODBII(value, 10000);
			motorcycle.data.Set(channel, id, intValue);
		}
		private void UpdateRearWheel()
		{
			var wheelStatesSystem = motorcycle.wheelState[rearWheel.index];
			float localSpeed = motorcycle.speed;
			// Steers the rear wheel opposite the lean. For example, LeanInput 0.5 with the default
			// 7 and a curve value of 1 gives -3.5.
			wheelStatesSystem.steerAngle =  -LeanInput * maxSteerBackAngle * m_InclinationCurve.Evaluate(localSpeed / MaxSpeed);
        }

        private float NormalizeAngle(float angle)
        {
            // DeltaAngle wraps yaw into [-180, 180], so 350° becomes -10°.
            angle = Mathf.DeltaAngle(0f, angle);
            if (Mathf.Abs(angle) < headPitchDeadzone)
                angle = 0;
            else
                angle = angle < 0 ? angle + headPitchDeadzone : angle - headPitchDeadzone;
           
            angle *= Mathf.Deg2Rad;
            // Doubles the wrapped angle in radians and clamps it. For example, 30° becomes 20°
            // after the deadzone, then 0.349 rad, then 0.698. Anything past about 38.6° clamps to
            // 1.
            float result = Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle)) * 2;
            result = Mathf.Clamp(result, -1, 1);
            return result;
        }

        private float FilteredLean(float _leanRaw)
        {
            if (_leanRaw > inclinationDeadzone)
                return MathUtils.Scale(_leanRaw, inclinationDeadzone, .5f, 0, .5f);
            else if (_leanRaw < -inclinationDeadzone)
                return MathUtils.Scale(_leanRaw, -inclinationDeadzone, -.5f, 0, -.5f);
            else
                return 0;
        }

		[Serializable]
		public class WheelTurn
		{
			public int index;
			public float maxAngle;
			public float bias;
			public float cachedValue;

			public float GetSteerAngle(float speedNorm)
			{
				speedNorm = Mathf.Min(1, speedNorm);
				// speedNorm is capped at 1, so the weight runs from 1 at standstill down to 0 at
				// max speed, shaped by bias. The result is also cached in cachedValue.
				var steerAngle = EdyCommonTools.BiasedRatio.BiasedLerpRaw(1 - speedNorm, bias) * maxAngle;
				cachedValue = steerAngle;
                return steerAngle;
			}
		}
	}
}
