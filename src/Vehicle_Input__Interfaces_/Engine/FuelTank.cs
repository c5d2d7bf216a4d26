/*
 * Fuel tank for a vehicle run by a VehiclePhysics engine. The raw fuel rate and the speed come
 * from Utils on the vehicle base, and the tank counts as on unless Utils reports the vehicle off.
 * SetVehicle has to be called before physics steps read the vehicle and the engine.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class FuelTank : BaseFuelTank, IVehicleReliant
    {
        protected override void Init()
        {
        }

        protected override float GetMinSpeed()
        {
            return MIN_SPEED;
        }

        protected override float GetFuelRateFromVehicle()
        {
            return Utils.GetEngineFuelRate(vehicle);
        }

        protected override void SetFuelFlowToVehicle()
        {
            // Fuel flow is all or nothing: full flow while any fuel remains, and none once the
            // fill rate is approximately 0.
            float fillRateToVehicle = Mathf.Approximately(FillRate, 0) ? 0 : 1;

            engine.SetFuelRatio(fillRateToVehicle);
        }

        protected override float GetVehicleSpeed()
        {
            return Utils.SpeedInMeterPerSecond(vehicle);
        }

        protected override float GetVehicleSpeedInKmPerHour()
        {
            return Utils.SpeedInMeterPerSecond(vehicle) * 3.6f;
        }

        protected override bool IsVehicleOn()
        {
            return !Utils.IsOff(vehicle);
        }

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            engine = v.GetInteriorComponent<IEngine>();
        }

        private const float MIN_SPEED = 3.0f; // Meter per second
        private VehiclePhysics.VehicleBase vehicle = null;
        private IEngine engine = null;
    }
}
