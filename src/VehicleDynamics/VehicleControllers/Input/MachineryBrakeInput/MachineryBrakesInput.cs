/*
 * Replaces the brake step with an automatic hold. When the pedal is nearly released, the vehicle
 * is slow, and either throttle is low or the gearbox is in N, full brake is applied. That value is
 * also reported as hidden brake. Init must run first, because it fetches the components SetBrake
 * uses.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class MachineryBrakesInput : BrakesInput
    {
        [SerializeField, Range(0f, 1f)]
        private float brakePedalThreshold = 0.05f;

        [SerializeField, Range(0f, 1f)]
        private float throttlePedalThreshold = 0.1f;

        [SerializeField]
        private float minSpeed = 1;

        private IVehicleInput vehicleInput;
        private IVehicleRigidbody rb;
        private IGearbox gearbox;


        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            vehicleInput = v.GetInteriorComponent<IVehicleInput>();
            rb = v.GetInteriorComponent<IVehicleRigidbody>();
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        protected override void SetBrake()
        {
            float brakeInputValue = inputService.GetAxis(brakeAxis);
            float hiddenBrake = 0f;

            // Example: pedal 0.03, throttle 0.05 and speed 0.5 m/s give brake 1 and hidden brake
            // 1. A pedal above 0.05 is passed through unchanged.
            if (brakeInputValue <= brakePedalThreshold)
            {
                var isThrottleValueLessThanThreshold = vehicleInput.Throttle() < throttlePedalThreshold;
                var isBelowMinSpeed = rb.SpeedInMeterPerSecond() < minSpeed;
                var isInNeutral = gearbox.GetAutomaticMode() == Gearbox.AutomaticGear.N;
                var shouldBrake = (isThrottleValueLessThanThreshold || isInNeutral) && isBelowMinSpeed;
                if (shouldBrake)
                {
                    brakeInputValue = 1f;
                    hiddenBrake = 1f;
                }
            }

            int brakeOD2InputValue = Utils.Float2ODBII(brakeInputValue, 10000);
            // Hidden brake goes back to 0 on any call where the hold does not apply.
            vehicleInput.SetHiddenBrake(hiddenBrake);
            SetValue(InputData.Brake, brakeOD2InputValue);
        }
    }
}
