/*
 * Drives the clutch pedal of a manual vehicle. Init fetches the gearbox after the base setup, and
 * each Update skips automatic gearboxes and otherwise passes the clutch axis straight to the
 * vehicle input component.
 */
using System;
using Rewired;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ClutchInput : VehicleComponentInput<IVehicleInput>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int clutchId = 27;
        private IGearbox gearbox;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            gearbox = v.GetInteriorComponent<IGearbox>();
        }

        public override void Update()
        {
            if (gearbox.IsAutomatic())
                return;

            // The raw axis float is passed on as read, without the 10000 scaling that SetAxisValue
            // applies.
            var value = inputService.GetAxis(clutchId);

            component.SetClutchPedal(value);
        }
    }
}
