/*
 * Turns player input into bulldozer controls. Gear buttons are subscribed in Init and released in
 * Dispose; holding the modifier makes them shift the automatic mode, otherwise they shift the
 * manual gear, which is ignored in neutral. Each physics step reads the idle and decelerator axes,
 * then steering, then brakes. Steering away from centre while in neutral switches the gearbox to
 * contra-rotation, and the shared isContraRotating flag lets SetBrakes drop the neutral brake lock
 * in that case.
 */
using System;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BulldozerInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int steeringInputId = 291;
        [ActionIdProperty(typeof(RewiredActions))]
        public int serviceBrakeInputId = 0;
        [ActionIdProperty(typeof(RewiredActions))]
        public int parkingBrakeInputId = 29;
        [ActionIdProperty(typeof(RewiredActions))]
        public int idleInputId = 278;
        [ActionIdProperty(typeof(RewiredActions))]
        public int deceleratorInputId = 296;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearUpId = 222;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearDownId = 223;
        [ActionIdProperty(typeof(RewiredActions))]
        public int modeOrGearShiftModifierId = 329;
        /// <summary>
        /// Set only when steering starts from neutral, and cleared only when steering returns to
        /// roughly zero, at which point the gearbox is put back to N.
        /// </summary>
        private bool isContraRotating = false;

        private IBulldozer bulldozer;
        private IGearbox gearbox;
        private IVehicleInput vehicleInput;

        /// <summary>
        /// Read from the gearbox on each access, so it reflects mode changes made earlier in the
        /// same step.
        /// </summary>
        private Gearbox.AutomaticGear CurrentMode => gearbox.GetAutomaticMode();

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            bulldozer = v.GetInteriorComponent<IBulldozer>();
            gearbox = v.GetInteriorComponent<IGearbox>();
            vehicleInput = v.GetInteriorComponent<IVehicleInput>();

            inputService.SubscribeButtonPressed(OnGearUpPressed, gearUpId);
            inputService.SubscribeButtonPressed(OnGearDownPressed, gearDownId);
        }

        private void OnGearUpPressed(InputEventData obj)
        {
            bool modifier = inputService.GetButton(modeOrGearShiftModifierId);

            if (modifier)
            {
                ShiftMode(1);
            }
            else
            {
                ShiftGear(1);
            }
        }

        private void OnGearDownPressed(InputEventData obj)
        {
            bool modifier = inputService.GetButton(modeOrGearShiftModifierId);

            if (modifier)
            {
                ShiftMode(-1);
            }
            else
            {
                ShiftGear(-1);
            }
        }

        private void ShiftMode(int shift)
        {
            gearbox.ShiftAutomaticMode(shift);
        }

        private void ShiftGear(int shift)
        {
            if (CurrentMode == Gearbox.AutomaticGear.N) return;
            gearbox.ShiftManualGear(shift);
        }

        public override void FixedUpdate()
        {
            SetThrottle();
            SetSteering();
            SetBrakes();
        }

        private void SetThrottle()
        {
            var fuel = inputService.GetAxis(idleInputId);
            var decelerator = inputService.GetAxis(deceleratorInputId);
            bulldozer.SetIdleControlInput(fuel);
            bulldozer.SetDeceleratorInput(decelerator);
        }


        private void SetSteering()
        {
            var steering = inputService.GetAxis(steeringInputId);
            // Example: in N, steering 0.5 selects ContraRotating and sets the flag; while steering
            // stays off centre, neither branch fires; back at 0, the mode returns to N. From N,
            // inputs smaller than 0.01 in magnitude never start contra-rotation.
            if (isContraRotating && Mathf.Approximately(steering, 0))
            {
                isContraRotating = false;
                gearbox.SetAutomaticMode((int)Gearbox.AutomaticGear.N);
            }
            else if (CurrentMode == Gearbox.AutomaticGear.N && Mathf.Abs(steering) >= 0.01f)
            {
                isContraRotating = true;
                gearbox.SetAutomaticMode((int)Gearbox.AutomaticGear.ContraRotating);
            }
            bulldozer.IsContraRotating = isContraRotating;

            SetValue(InputData.Steer, Utils.Float2ODBII(steering, 10000f));
        }

        private void SetBrakes()
        {
            var brakePedal = inputService.GetAxis(serviceBrakeInputId);
            var brakeValveHidden = 0f;
            // Because SetSteering runs first, a turn started from neutral in this step already
            // counts as contra-rotating here. The forced full brake and hidden brake of 1
            // therefore apply only to a standing neutral; otherwise the pedal axis passes through
            // and the hidden brake is 0.
            if (CurrentMode == Gearbox.AutomaticGear.N && !isContraRotating)
            {
                brakePedal = 1;
                brakeValveHidden = 1;
            }
            vehicleInput.SetHiddenBrake(brakeValveHidden);
            SetValue(InputData.Brake, Utils.Float2ODBII(brakePedal, 10000f));
            SetAxisValue(parkingBrakeInputId, InputData.Handbrake);
        }

        /// <summary>
        /// Removes the handlers added in Init; BaseInput calls this from OnDestroy.
        /// </summary>
        public override void Dispose()
        {
            inputService.UnsubscribeButtonPressed(OnGearUpPressed, gearUpId);
            inputService.UnsubscribeButtonPressed(OnGearDownPressed, gearDownId);
        }

    }
}
