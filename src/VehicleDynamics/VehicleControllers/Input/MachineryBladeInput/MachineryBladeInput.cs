/*
 * Each Update reads the blade's lift and tilt axes and passes them unchanged to the
 * IMachineryBlade component, so the blade follows whatever the axes read on that frame.
 */
using System;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class MachineryBladeInput : VehicleComponentInput<IMachineryBlade>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int liftInputId = 294;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int tiltInputId = 295;

        public override void Update()
        {
            float liftValue = inputService.GetAxis(liftInputId);
            float tiltValue = inputService.GetAxis(tiltInputId);

            component.SetLiftInput(liftValue);
            component.SetTiltInput(tiltValue);
        }
    }
}
