// Base of the breakdowns that change the VPP vehicle controller's settings (brakes...): holds the controller of the broken vehicle.
using TellaDor.Vehicles;
using VehiclePhysics;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public abstract class VPVehicleControllerBreakdown : Breakdown
    {
        protected VPVehicleController vehicleController;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            vehicleController = vehicleBase as VPVehicleController;
        }
    }
}
