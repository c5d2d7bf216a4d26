/*
 * Toggles the rider between falling off and getting up each time the fall-off button goes down,
 * asking the IFallOff component for its current state.
 */
using System;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class FallOffInput : BaseInputModule
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int fallOffId = 242;

        private IFallOff fallOffController;
        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            fallOffController = v.GetInteriorComponent<IFallOff>();
        }

        public override void Update()
        {
            if (inputService.GetButtonDown(fallOffId))
            {
                // The state is read at the moment of the press, so one press falls off and the
                // next press gets up.
                if (!fallOffController.IsFallOff)
                    fallOffController.FallOff();
                else
                    fallOffController.GetUp();
            }
        }
    }
}
