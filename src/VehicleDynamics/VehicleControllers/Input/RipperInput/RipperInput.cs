/*
 * Each Update passes the ripper's lift and tilt axes unchanged to the IRipper component, one
 * frame's reading at a time.
 */
using System;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class RipperInput : VehicleComponentInput<IRipper>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int liftInputId = 292;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int tiltInputId = 293;

        public override void Update()
        {
            float liftValue = inputService.GetAxis(liftInputId);
            float tiltValue = inputService.GetAxis(tiltInputId);

            component.SetLiftInput(liftValue);
            component.SetTiltInput(tiltValue);
        }
    }
}
