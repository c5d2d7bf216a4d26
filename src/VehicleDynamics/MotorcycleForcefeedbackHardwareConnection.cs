/*
 * Motorcycle variant of the force-feedback driver. It marks itself ready as soon as the vehicle is
 * ready, so it does not wait for load-complete or a stable suspension, and each frame it sends
 * speed, acceleration, rotation and a pedestal vibration that drops to zero once the rider has
 * fallen off. It does not override IsReady, so the base flag alone controls output.
 */
using TellaDor.ModuleSystem;
using TellaDor.Prompts;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
    class MotorcycleForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        IFallOff fallOffController;

        IVehicleInput vehicleInput;

        public override void Init()
        {
            fallOffController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            StartFeelingOutput();
        }

        protected override void OnVehicleReady()
        {
            // The flag is set before the base call, which caches the sensor controller and runs
            // Init, so output starts on the next Update.
            isReady = true;
            base.OnVehicleReady();
        }

        /// <summary>
        /// Unlike the car version, it does not call SetDefaultFeeling.
        /// </summary>
        void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.PlatformToInitialPosition();
        }

        public override void UpdateHardwareFeedback()
        {
            Vector3 rotation = mainVehicleSensorController.RotationNormalized;
            Vector3 shock = mainVehicleSensorController.AccelerationNormalized;

            float speed = mainVehicleSensorController.SpeedNormalized;
            float pedestalVibration = fallOffController.IsFallOff ? 0.0f : mainVehicleSensorController.EngineVibrationNormalized;

            // Normalised speed is sent as the self-aligning torque.
            hardwareConnection.UpdateSelfAligningTorque(speed);
            hardwareConnection.SetPlatformAcceleration(shock);
            hardwareConnection.SetPlatformRotation(rotation);
            hardwareConnection.RumbleOnSmoothTerrain(pedestalVibration);
        }

        /// <summary>
        /// Clearing the flag stops Update from pushing further feedback after rotation and rumble
        /// are zeroed.
        /// </summary>
        public override void Finish()
        {
            isReady = false;
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            hardwareConnection.StopRumbling();
        }
    }
}
