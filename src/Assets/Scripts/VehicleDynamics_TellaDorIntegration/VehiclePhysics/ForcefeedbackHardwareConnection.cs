/*
 * Drives motion-platform and force-feedback hardware from the main vehicle's sensor readings. The
 * abstract base is injected by Zenject and subscribes to vehicle-ready and to scene finalisation.
 * On vehicle-ready it caches the sensor controller and calls Init, and each Update pushes feedback
 * only while IsReady holds. The car subclass waits for the orchestrator's load-complete event,
 * then starts output, hooks respawn and breakdown events, and re-arms its readiness latch after
 * every respawn. Finish undoes these subscriptions and zeroes rotation and rumble.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;
using Zenject;

namespace VehicleDynamics
{
    public abstract class BaseForcefeedbackHardwareConnection : MonoBehaviour, IFinalizeInScene
    {
        protected IVehicleService vehicleService;
        protected IOutputService hardwareConnection;
        protected IOrchestrator orchestrator;
        protected ISensorController mainVehicleSensorController;

        /// <summary>
        /// Subclasses decide how this flag becomes true; FinalizeInScene always clears it before
        /// calling Finish.
        /// </summary>
        protected bool isReady;

        [Inject]
        void Inject(IVehicleService vehicleService, IOutputService hardwareConnection, IOrchestrator orchestrator)
        {
            this.vehicleService = vehicleService;
            this.hardwareConnection = hardwareConnection;
            this.orchestrator = orchestrator;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }

        protected virtual void OnVehicleReady()
        {
            // Init runs only after the sensor controller is cached, so subclasses can use it
            // there.
            mainVehicleSensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            Init();
        }

        void Update()
        {
            if (!IsReady())
                return;

            UpdateHardwareFeedback();
        }

        protected virtual bool IsReady()
        {
            return isReady;
        }

        public void FinalizeInScene()
        {
            isReady = false;
            Finish();
        }

        public abstract void UpdateHardwareFeedback();

        public abstract void Init();

        public abstract void Finish();
    }

    public class ForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        [FormerlySerializedAs("groundRumbleMinBoundary")]
        [Range(0f, 1f)] public float groundVibrationMinBoundary = .3f;

        IBreakdownController mainVehicleBreakdownController;

        bool isLoadCompleted = false;

        public override void Init()
        {
            mainVehicleBreakdownController = vehicleService.MainVehicle.BreakdownController;
            // Output is not started here; it waits for the load-complete event.
            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.SetDefaultFeeling();
            hardwareConnection.PlatformToInitialPosition();
        }

        public override void UpdateHardwareFeedback()
        {
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
            UpdatePlatformVibration();
            UpdateRotation();
            UpdatePedalsVibration();
        }

        private void UpdateSelfAlignmentWheel()
        {
            float selfAlignmentTorque = mainVehicleSensorController.SelfAlignmentTorqueNormalized;
            // Only the magnitude is sent, so a torque of -0.4 is forwarded as 0.4.
            float selfAlignmentTorqueAbs = Mathf.Abs(selfAlignmentTorque);
            hardwareConnection.UpdateSelfAligningTorque(selfAlignmentTorqueAbs);
        }

        private void UpdatePlatformInertia()
        {
            Vector3 inertia = mainVehicleSensorController.AccelerationNormalized;
            hardwareConnection.SetPlatformAcceleration(inertia);
        }

        private void UpdatePlatformVibration()
        {
            float groundVibration = mainVehicleSensorController.GroundVibrationNormalized;
            float engineVibration = mainVehicleSensorController.EngineVibrationNormalized;

            // With the default 0.3, a ground value of 0.25 and an engine value of 0.6 gives
            // RumbleOnSmoothTerrain(0.6); a ground value of 0.5 gives RumbleOnRoughTerrain(0.5).
            if (groundVibration > groundVibrationMinBoundary)
            {
                hardwareConnection.RumbleOnRoughTerrain(groundVibration);
            }
            else
            {
                hardwareConnection.RumbleOnSmoothTerrain(engineVibration);
            }
        }

        private void UpdateRotation()
        {
            Vector3 rotation = mainVehicleSensorController.RotationNormalized;
            hardwareConnection.SetPlatformRotation(rotation);
        }

        private void UpdatePedalsVibration()
        {
            float pedalsVibration = mainVehicleSensorController.AbsVibrationNormalized;
            hardwareConnection.RumbleBrakePedal(pedalsVibration);
        }

        void OnLoadComplete()
        {
            vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;
            isLoadCompleted = true;
            StartFeelingOutput();
            // Called directly so that the first load starts from a cleared readiness flag and
            // neutral rotation and rumble, just as a respawn does.
            OnCompletedVehicleRespawn();
        }

        void OnBreakdownToggled(Breakdown.Breakdown breakdown)
        {
            // IsBrokenDown is passed through, so the lock is released again when the breakdown is
            // toggled off.
            if (breakdown.Id == Id.ClutchBroken)
            {
                hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
            }

            if (breakdown.Id == Id.SteeringBroken)
            {
                hardwareConnection.LockSteering(breakdown.IsBrokenDown);
            }
        }

        void OnCompletedVehicleRespawn()
        {
            isReady = false;
            ResetForceFeedback();
        }

        protected override bool IsReady()
        {
            // The flag latches: while false it is rechecked every frame, and once true it stays
            // true until a respawn or Finish clears it. After a respawn, feedback therefore
            // resumes only when the suspension is stable again.
            if (!isReady)
            {
                isReady = isLoadCompleted && vehicleService.IsServiceReady && hardwareConnection.IsServiceReady && mainVehicleSensorController.IsSuspensionStable;
            }

            return isReady;
        }

        public void ResetForceFeedback()
        {
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            hardwareConnection.StopRumbling();
        }

        /// <summary>
        /// Removes the handlers added in Init and OnLoadComplete; removing a handler that was never
        /// added leaves a C# event unchanged.
        /// </summary>
        public override void Finish()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
            ResetForceFeedback();
            isLoadCompleted = false;
            isReady = false;
        }

        #region OpenFFB

        /// <summary>
        /// These methods forward their arguments to the output service unchanged.
        /// </summary>
        public void RumbleOnRoughTerrain(float intensty)
        {
            hardwareConnection.RumbleOnRoughTerrain(intensty);
        }

        public void SetWheelVibration(float intensity)
        {
            hardwareConnection.SetWheelVibration(intensity);
        }

        public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
        {
            hardwareConnection.UpdateFBBDynamic(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
        }

        public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
        {
            hardwareConnection.UpdateFBBWheel(leftPressure, rightPressure, wheelType);
        }

        public void UpdateRoad(float friction, float rugosity)
        {
            hardwareConnection.UpdateRoad(friction, rugosity);
        }

        public void SetDefaultFeeling()
        {
            hardwareConnection.SetDefaultFeeling();
        }

        #endregion
    }
}
