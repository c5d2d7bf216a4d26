/*
 * Empties the fuel tank, found as an IFuelTank interior component, on Break and restores its fill
 * rate on Repair.
 */
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class NoFuel : Breakdown
    {
        private IFuelTank fuelTank;

        private float fillRateBackUp;

        public override Id Id
        {
            get
            {
                return Id.NoFuel;
            }
        }

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            this.fuelTank = vehicle.GetInteriorComponent<IFuelTank>();
            fillRateBackUp = fuelTank.FillRate;
        }

        public override void Break()
        {
            // The rate is read again at each Break, so Repair restores the rate in force just
            // before the fault rather than the one seen in Setup.
            fillRateBackUp = fuelTank.FillRate;
            fuelTank.SetEmpty();
            base.Break();
        }

        public override void Repair()
        {
            fuelTank.SetFillRate(fillRateBackUp);
            base.Repair();
        }
    }
}
