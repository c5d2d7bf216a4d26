// A broken transmission: the gearbox is blocked and no gear can be engaged until it is repaired.
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class TransmissionBroken : Breakdown
    {
        private IGearbox gearbox;

        public override Id Id => Id.TransmissionBroken;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
        }

        public override void Break()
        {
            if (gearbox != null) gearbox.SetBlocked(true);
            base.Break();
        }

        public override void Repair()
        {
            if (gearbox != null) gearbox.SetBlocked(false);
            base.Repair();
        }
    }
}
