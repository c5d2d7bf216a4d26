/*
 * Fuel tank whose fuel rate comes from the engine and ignition state instead of a physics model.
 * One of three serialized rates is chosen, perturbed with Perlin noise and passed to the base tank
 * calculations. The engine receives the fill rate as its fuel ratio, and the tank counts as on in
 * every ignition state except Off. SetVehicle must run before the first physics step, since these
 * overrides dereference engine and ignitionController.
 */
using UnityEngine;
using UnityEngine.Serialization;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class NoEngineFuelTank : BaseFuelTank, IVehicleReliant
    {
        private IIgnitionController ignitionController = null;
        private IEngine engine = null;
        private VehiclePhysics.VehicleBase vehicle = null;
        [SerializeField] private float offFuelRate = 0;
        [FormerlySerializedAs("driveFuelRate")]
        [SerializeField] private float accesoryFuelRate = 0;
        [FormerlySerializedAs("igniteFuelRate")]
        [SerializeField] private float workingFuelRate = 0;
        [SerializeField] private ComplexNoise.Perlin noiseGenerator = null;

        protected override float GetMinSpeed()
        {
            return MIN_SPEED;
        }

        protected override void Init()
        {
        }

        protected override float GetFuelRateFromVehicle()
        {
            float fuelRate = 0;
            // Priority order: a working engine uses workingFuelRate even in Drive or Ignite.
            // Otherwise, Drive and Ignite use accesoryFuelRate, and every other status uses
            // offFuelRate.
            if (engine.IsWorking())
            {
                fuelRate = workingFuelRate;
            }
            else if (ignitionController.Status == IgnitionState.Drive ||
                ignitionController.Status == IgnitionState.Ignite)
            {
                fuelRate = accesoryFuelRate;
            }
            else
            {
                fuelRate = offFuelRate;
            }

            fuelRate = AddNoise(fuelRate);

            return fuelRate;
        }

        private float AddNoise(float fuelRate)
        {
            // The amplitude is set to 10 percent of the rate before sampling at Time.time, and the
            // sample minus half that amplitude is added. For example, a rate of 2 sets the
            // amplitude to 0.2 and subtracts 0.1 from the sample.
            noiseGenerator.amplitude = fuelRate * 0.1f;
            noiseGenerator.Update(Time.time);
            float noise = noiseGenerator.value - 0.5f * noiseGenerator.amplitude;
            fuelRate += noise;
            return fuelRate;
        }

        protected override void SetFuelFlowToVehicle()
        {
            // The engine receives the fractional fill rate itself, for example 0.4 for a tank that
            // is 40 percent full, not the 0 or 1 flag FuelTank sends.
            engine.SetFuelRatio(FillRate);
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
            return ignitionController.Status != IgnitionState.Off;
        }

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            ignitionController = v.GetInteriorComponent<IIgnitionController>();
            engine = v.GetInteriorComponent<IEngine>();
        }

        private const float MIN_SPEED = 0.5f; // m/s
    }
}
