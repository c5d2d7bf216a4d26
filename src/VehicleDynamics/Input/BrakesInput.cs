/*
 * Feeds player input into the vehicle's brakes component: the service brake and handbrake axes are
 * read on every physics step, and the retarder controls on every rendered frame. Init takes the
 * brakes component from the base class and fetches a Retarder object from the vehicle base, whose
 * settings.levels caps how far the retarder can be stepped up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class BrakesInput : VehicleComponentInput<IVehicleBrakes>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int brakeAxis = 0;
        [ActionIdProperty(typeof(RewiredActions))]
        public int handBrakeAxis = 29;
        /// <summary>
        /// Each entry pairs an action with a retarder level; when several of these actions are
        /// pressed in the same frame, the first entry in list order wins.
        /// </summary>
        public List<InputToValue> retarderPositions;

        private IVehicleBrakes brakes;

        // Retarder
        private Retarder retarder;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            brakes = component;
            this.retarder = vehicle.VehicleBase.GetInternalObject(typeof(Retarder)) as Retarder;
        }

        public override void FixedUpdate()
        {
            SetBrake();
            SetHandbrake();
        }

        public override void Update()
        {
            SetRetarder();
        }

        public void SetBrakeToMaximun()
        {
            SetValue(InputData.Brake, Utils.Float2ODBII(1, 1000f));
        }

        protected virtual void SetBrake()
        {
            float val = inputService.GetAxis(brakeAxis);
            brakes.SetBrakesInput(val);
        }

        private void SetHandbrake()
        {
            float val = inputService.GetAxis(handBrakeAxis);
            brakes.SetHandbrakeInput(val);
        }

        private void SetRetarder()
        {
            // An empty list returns here, which also skips the step-up and step-down buttons
            // below.
            if (!retarderPositions.Any())
                return;

            // Position
            foreach (InputToValue inputToValue in retarderPositions)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    brakes.SetRetarderLevel(inputToValue.value);
                    break;
                }
            }


            // Increase / decrease
            if (IsButtonDown(110) && brakes.RetarderLevel() < retarder.settings.levels)
                brakes.SetNextRetarderLevel();

            // Stepping is bounded at both ends: with levels 3, repeated step-up presses go 0, 1,
            // 2, 3 and then stop, and step-down presses stop at 0.
            if (IsButtonDown(111) && brakes.RetarderLevel() > 0)
                brakes.SetPreviousRetarderLevel();
        }

    }
}
