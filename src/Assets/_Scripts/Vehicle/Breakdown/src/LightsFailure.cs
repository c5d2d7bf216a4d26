/*
 * Turns the dipped and full beams off as a breakdown and back on as a repair, through the injected
 * IVehicleLightsController.
 */
using TellaDor.Vehicles;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class LightsFailure : Breakdown
    {
        [Inject]
        private IVehicleLightsController lightsController;

        public override Id Id
        {
            get
            {
                return Id.LightsFailure;
            }
        }

        public override void Repair()
        {
            // When the controller is missing or not ready, nothing happens at all, not even the
            // flag change or the OnRepair event, so IsBrokenDown stays as it was.
            if (lightsController != null && lightsController.IsReady)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, true);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, true);
                base.Repair();
            }
        }

        public override void Break()
        {
            // This uses the same guard as Repair, so a Break issued before the controller is ready
            // leaves the state unchanged.
            if (lightsController != null && lightsController.IsReady)
            {
                lightsController.SetLightEnabled(VehicleLightsController.LightID.DippedBeam, false);
                lightsController.SetLightEnabled(VehicleLightsController.LightID.FullBeam, false);
                base.Break();
            }
        }
    }
}
