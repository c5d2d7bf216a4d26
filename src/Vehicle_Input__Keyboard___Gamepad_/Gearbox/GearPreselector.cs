/*
 * Holds a pending manual gear chosen by shift requests and writes it to the manual-gear input on
 * the vehicle data bus once the clutch input reaches clucthAcceptInput; if the clutch is not
 * pressed within timeOut seconds the pending gear is dropped. SetVehiclePhysics must run first,
 * since Update does nothing until the vehicle is set and the other methods read the bus through
 * it. PreselectGear and PreselectNeutral read the current gear, speed and brakes from the bus and
 * set the state that Update later consumes: preselectedGear, hasPreselectedGear and elapsedTime.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [Serializable]
    public class GearPreselector : IGearPreselector, IVehiclePhysicsReliant
    {
        /// <summary>
        /// Compared against the clutch bus value divided by 10000, so a raw clutch input of 9000
        /// gives 0.9 and meets the default.
        /// </summary>
        [Range(0.5f, 0.95f)] public float clucthAcceptInput = 0.9f;
        [Range(0, 120)] public float timeOut = 10.0f;
        /// <summary>
        /// Largest number of gears the preselection may sit away from the current gear in either
        /// direction.
        /// </summary>
        [Range(1, 6)] public int maximumDifference = 4;

        public int PreselectedGear { get => preselectedGear; }
        public bool HasPreselectedGear { get => hasPreselectedGear; }

        private int preselectedGear = 0;
        private bool hasPreselectedGear = false;
        private VehiclePhysics.VPVehicleController vehicle = null;
        private int forwardGearCount = 0;
        public bool isBlocked = false;
        public bool isPreselectedGearEnabled = false;

        private float elapsedTime = 0;
        private int currentGear = 0;
        private int deltaGear = 0;

        /// <summary>
        /// Magnitudes of deltaGear that count as a one- or two-step shift request when choosing
        /// reverse or first gear.
        /// </summary>
        private readonly int midGearDelta = 1;
        private readonly int fullGearDelta = 2;

        // Data bus channels and identifiers.
        private const int INPUT_CHANNEL = 0;
        private const int VEHICLE_CHANNEL = 1;
        private const int INPUT_HANDBRAKE = 2;
        private const int INPUT_FOOTBRAKE = 3;
        private const int INPUT_CLUTCH = 4;
        private const int INPUT_MANUAL_GEAR = 5;
        private const int VEHICLE_SPEED = 0;
        private const int VEHICLE_GEAR = 12;
        private const int VEHICLE_SHIFTING = 14;

        private const int SHIFTING_ON = 1;
        private const float DIVISOR_TO_NORMALIZE_INPUT = 10000.0f;
        private const int FULL_PRESS_THRESOLD = 1000;
        private const int MIN_SPEED = 1;
        
        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }

        public void SetPreselectedGearEnabled(bool isEnabled)
        {
            isPreselectedGearEnabled = isEnabled;
        }

        /// <summary>
        /// Called each frame: commits the pending gear when the clutch is pressed and input is not
        /// blocked, otherwise advances the timeout, so the timer keeps running while blocked.
        /// </summary>
        public void Update()
        {
            if (!IsReady()) return;

            if (hasPreselectedGear)
            {
                if (HasAcceptedPreselectedGear() && !isBlocked)
                {
                    SetGear();
                }
                else
                {
                    UpdateTime();
                }
            }
        }

        private bool HasAcceptedPreselectedGear()
        {
            return GetClutch() >= clucthAcceptInput;
        }

        private void SetGear()
        {
            vehicle.data.bus[INPUT_CHANNEL][INPUT_MANUAL_GEAR] = preselectedGear;
            // Clearing after the write stops the same gear from being written again on the next
            // frame.
            ResetPreseletedGear();
        }

        private void UpdateTime()
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeOut)
            {
                ResetPreseletedGear();
            }
        }

        public void ResetPreseletedGear()
        {
            preselectedGear = 0;
            hasPreselectedGear = false;
            elapsedTime = 0;
        }

        public void PreselectNeutral()
        {
            // Neutral is accepted only when the vehicle is stopped and a brake is held past the
            // full-press threshold.
            if (CanPreselectNeutral())
            {
                currentGear = GetGear();
                deltaGear = 0;
                preselectedGear = 0;
                elapsedTime = 0;
                hasPreselectedGear = true;
            }
        }

        public void PreselectGear(int delta)
        {
            // Requests are ignored while the gearbox reports a shift in progress.
            if (IsGearboxShifting()) return;

            currentGear = GetGear();

            // Do not preselect from neutral unless preselection is enabled.
            if (currentGear == 0 && !isPreselectedGearEnabled) return;

            deltaGear = delta;

            CalculateNewPreselectedGear();

            // Runs even when CalculateNewPreselectedGear returned early, so any shift request
            // restarts the timeout.
            elapsedTime = 0;
        }

        private void CalculateNewPreselectedGear()
        {

            if (CanPreselectReverseGear())
            {
                preselectedGear = -1;
                hasPreselectedGear = true;
            }
            else if (CanPreselectFirstGearFromReverse())
            {
                preselectedGear = 1;
                hasPreselectedGear = true;
            }
            else
            {
                // Do not preselect when:
                // Negative gears doesn't preselected.
                if (currentGear < 0 && !isPreselectedGearEnabled) return;

                //The current gear has already advanced, so we need to adjust de delta gear.
                int shiftDelta = hasPreselectedGear ? preselectedGear - currentGear : 0;
                // Repeated requests stack on the pending gear: with current gear 2, a pending 4
                // and a delta of +1, shiftDelta is 2 and newGear is 5.
                int newGear = currentGear + deltaGear + shiftDelta;

                // Do not preselect when:
                // Zero and negative gears are not allowed.
                if (newGear <= 0) return;

                // With current gear 2, maximumDifference 4 and six forward ratios, min is 1 and
                // max is 6, so 5 is kept; a request for 8 would be cut to 6.
                int min = Mathf.Max(1, currentGear - maximumDifference);
                int max = Mathf.Min(forwardGearCount, currentGear + maximumDifference);

                preselectedGear = Mathf.Clamp(newGear, min, max);
                // If clamping lands back on the current gear, any pending gear is cleared instead.
                if (preselectedGear != currentGear)
                {
                    hasPreselectedGear = true;
                }
                else
                {
                    ResetPreseletedGear();
                }
            }
        }

        private bool CanPreselectReverseGear()
        {
            // We are in neutral and press the shift down key. Go to reverse gear.
            bool isPreselectingReverseGear= deltaGear == -fullGearDelta || deltaGear == -midGearDelta;
            // From neutral, reverse needs the vehicle stopped with a brake held; from first gear a
            // downshift request alone is enough, and both paths need preselection enabled.
            bool isAutomaticGearboxRelease = (currentGear == 0) & isPreselectingReverseGear && IsAnyBrake() && IsStopped();
            bool isManualGearboxReverse = (currentGear == 1) & isPreselectingReverseGear;

            return (isManualGearboxReverse || isAutomaticGearboxRelease) && isPreselectedGearEnabled;
        }

        private bool CanPreselectFirstGearFromReverse()
        {
            bool isPreselectingForwardGear = deltaGear == fullGearDelta || deltaGear == midGearDelta;
            // Any upshift request while in a negative gear goes straight to first, whatever the
            // delta size.
            bool isOnReverseAndShiftsUp = (currentGear < 0) & isPreselectingForwardGear;

            return isOnReverseAndShiftsUp && isPreselectedGearEnabled;
        }

        private bool CanPreselectNeutral()
        {
            return IsStopped() && IsAnyBrake();
        }

        public int GetGear()
        {
            // Read from the vehicle channel; the code treats 0 as neutral and negative values as
            // reverse.
            return vehicle.data.bus[VEHICLE_CHANNEL][VEHICLE_GEAR];
        }

        public bool IsGearboxShifting()
        {
            int shiftingState = vehicle.data.bus[VEHICLE_CHANNEL][VEHICLE_SHIFTING];
            return shiftingState == SHIFTING_ON;
        }

        private float GetClutch()
        {
            return vehicle.data.bus[INPUT_CHANNEL][INPUT_CLUTCH] / DIVISOR_TO_NORMALIZE_INPUT;
        }

        private bool IsAnyBrake()
        {
            // A brake counts only when its raw input is above 1000.
            bool handbrake = vehicle.data.bus[INPUT_CHANNEL][INPUT_HANDBRAKE] > FULL_PRESS_THRESOLD;
            bool footbrake = vehicle.data.bus[INPUT_CHANNEL][INPUT_FOOTBRAKE] > FULL_PRESS_THRESOLD;

            return (handbrake || footbrake);
        }

        private bool IsStopped()
        {
            // Raw speed value below 1 counts as stopped.
            return vehicle.data.bus[VEHICLE_CHANNEL][VEHICLE_SPEED] < MIN_SPEED;
        }

        private bool IsReady()
        {
            return (vehicle != null);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            // The forward ratio count becomes the upper bound when clamping preselected gears.
            vehicle = (VehiclePhysics.VPVehicleController)vehiclebase;
            forwardGearCount = vehicle.gearbox.forwardGearRatios.Length;
        }
    }
}
