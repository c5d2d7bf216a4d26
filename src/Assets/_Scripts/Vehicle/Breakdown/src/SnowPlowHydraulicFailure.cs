/*
 * Sets the hydraulic failure flag of the ISnowPlow interior component on Break and clears it on
 * Repair, before the base call updates the fault state and raises the events.
 */
using TellaDor.Common;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class SnowPlowHydraulicFailure : Breakdown
    {
        private ISnowPlow snowPlowController;

        public override Id Id
        {
            get
            {
                return Id.SnowPlowHydraulicFailure;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            // The component is looked up only here, so Setup must run before Break or Repair.
            this.snowPlowController = vehicle.GetInteriorComponent<ISnowPlow>();
        }

        public override void Break()
        {
            snowPlowController.SetHydraulicFailure(true);
            base.Break();
        }

        public override void Repair()
        {
            snowPlowController.SetHydraulicFailure(false);
            base.Repair();
        }
    }
}
