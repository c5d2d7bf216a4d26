/*
 * Forwards the lift, tilt, side-shift and forward-shift axes to the IFork component every Update,
 * flips a tines-lights flag on each press of its button, and can also apply a reversed clutch.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ForkInput : VehicleComponentInput<IFork>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int liftId = 305;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int tiltId = 306;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int sideShiftId = 307;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int forwardShiftId = 308;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int lightsTinesId = 318;

        /// <summary>
        /// When set, each Update also calls SetReversedClutch with fixed arguments after the fork
        /// inputs are sent.
        /// </summary>
        public bool enableReversedClutch = false;

        private bool prevLightTines = false;

        public override void Update()
        {
            float liftValue = inputService.GetAxis(liftId);
            float tiltValue = inputService.GetAxis(tiltId);
            float sideShift = inputService.GetAxis(sideShiftId);
            float forwardShift = inputService.GetAxis(forwardShiftId);

            // GetButtonDown is true only on the frame of the press, so holding the button flips
            // the flag once.
            if (inputService.GetButtonDown(lightsTinesId))
            { prevLightTines = !prevLightTines; }

            component.SetLiftInput(liftValue);
            component.SetTiltInput(tiltValue);
            component.SetSideShifter(sideShift);
            component.SetForwardShifter(forwardShift);
            if (enableReversedClutch)
                SetReversedClutch(26, 1);
        }
    }
}
