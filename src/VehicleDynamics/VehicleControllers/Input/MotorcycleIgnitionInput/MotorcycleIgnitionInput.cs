/*
 * Each physics step sets whether the ignition is blocked and then sets the key state, using the
 * ignition controller and the key reading inherited from VehicleKeyInput.
 */
using System;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class MotorcycleIgnitionInput : VehicleKeyInput
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int killSwitchButton = 233;
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int kickStandButton = 234;

        private IGearbox gearbox;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        public override void FixedUpdate()
        {
            bool isBlocked = GetIgnitionBlocked();
            ignitionController.SetBlocked(isBlocked);

            IgnitionState state = GetKeyStatus();
            ignitionController.SetKeyStatus(state);
        }

        private bool GetIgnitionBlocked()
        {
            if (inputService.GetButton(killSwitchButton))
            {
                return true;
            }
            else if (inputService.GetButton(kickStandButton) && gearbox.Gear() != 0)
            {
                return true;
            }
            else return false;
        }
    }
}
