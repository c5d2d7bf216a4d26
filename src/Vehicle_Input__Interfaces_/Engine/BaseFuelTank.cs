/*
 * Simulates a vehicle fuel tank on each physics step. It takes a raw fuel rate from a subclass and
 * turns it into liters consumed, CO2 emitted and the remaining quantity. It then passes a
 * fuel-flow value back to the vehicle and derives speed-based consumption, running means, range
 * and accumulated totals. Subclasses supply the vehicle-specific parts: raw rate, speed, minimum
 * speed, the on state and how fuel flow is applied. FixedUpdate fixes the order because each stage
 * reads fields written by earlier ones, and an edge detector raises OnReserve when the fill rate
 * drops below reserveRate.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace VehicleDynamics
{
    public abstract class BaseFuelTank : MonoBehaviour, IFuelTank
    {
        // Fuel consumption and emissions.
        [SerializeField] private float consumptionCorrectionFactor = 3.6f;
        private float fuelRate = 0;
        public float FuelRate { get => fuelRate; }
        private TinyMean meanFuelRate = new TinyMean();

        private float consumptionInLitersPerHour = 0;
        private float deltaConsumptionInLiters = 0;
        private float accumulatedConsumptionInLiters = 0;
        private float consumption = 0;
        private float consumptionInKmPerLiter = 0;
        private TinyMean meanConsumption = new TinyMean();
        private TinyMean meanConsumptionInKmPerLiter = new TinyMean();

        [SerializeField] private Fuel fuel = null;

        public bool SufficientSpeed { get => sufficientSpeed; }

        private float speed = 0;

        [SerializeField] private float fineRate;
        [SerializeField] private float reserveRate;
        [SerializeField] private float capacity = 0;
        [SerializeField] private float quantity = 0;
        [SerializeField] private float fillRate = 1.0f;
        private FilteredSignalEdge OnReserveDetector = null;

        public float Consumption { get => consumption; }
        public float ConsumptionInKmPerLiter { get => consumptionInKmPerLiter; }
        public float ConsumptionInLitersPerHour { get => consumptionInLitersPerHour; }
        public float DeltaConsumption { get => deltaConsumptionInLiters; }
        public float AccumulatedConsumption { get => accumulatedConsumptionInLiters; }
        public float EmissionsCo2 { get => emissionsCo2; }
        public float AccumulateEmissionsCo2InKg { get => accumulateEmissionsCo2InKg; }
        public float MeanConsumption { get => meanConsumption.Mean; }
        public float MeanConsumptionInKmPerLiter { get => meanConsumptionInKmPerLiter.Mean; }

        public float EmissionsInGramsPerKm { get => emissionsCo2InGramsPerKm; }
        public float MeanEmissionsInGramsPerKm { get => meanEmissionsCo2InGramsPerKm.Mean; }
        public float Capacity { get => capacity; }
        public float Quantity { get => quantity; }
        public float FillRate { get => fillRate; }
        public float Range { get => range; }
        public bool SufficientMeanSpeed { get => sufficientMeanSpeed; }

        public event Action OnReserve;

        private float emissionsCo2 = 0;
        private float accumulateEmissionsCo2InKg = 0;
        private float emissionsCo2InGramsPerKm = 0;
        private TinyMean meanEmissionsCo2InGramsPerKm = new TinyMean();
        private float range = 0;

        // Min speed to consumption and emissions
        private bool sufficientSpeed;
        /// <summary>
        /// Feeds sufficientMeanSpeed. Like the other means, it receives samples only while the
        /// vehicle is on.
        /// </summary>
        private TinyMean meanSpeed = new TinyMean();
        private bool sufficientMeanSpeed;
        private float minSpeed = 3.0f; // Meter per second

        private void Awake()
        {
            // Polls IsReserve. FireOnReserve, attached to OnHigh, passes only a high pulse on to
            // OnReserve subscribers.
            OnReserveDetector = new FilteredSignalEdge(IsReserve, 0.1f, 0.1f);
            OnReserveDetector.OnHigh += FireOnReserve;
            // Read from the subclass before the assertion, so a subclass that returns 0 or less
            // fails here.
            minSpeed = GetMinSpeed();
            Assert.IsTrue(minSpeed > 0, "Min Speed must be greater than 0");

            Init();
        }

        protected abstract void Init();

        /// <returns> The minimum speed in m/s to calculate consumption and emissions.</returns>
        protected abstract float GetMinSpeed();

        /// <returns> The fuel rate in grams per second.</returns>
        protected abstract float GetFuelRateFromVehicle();
        protected abstract void SetFuelFlowToVehicle();
        protected abstract float GetVehicleSpeed();
        protected abstract float GetVehicleSpeedInKmPerHour();

        /// <returns>TRUE if the vehicle is on like: Idle, Drive, Ignite, etc.</returns>
        protected abstract bool IsVehicleOn();

        private void FixedUpdate()
        {
            // Order matters. The fuel rate sets deltaConsumptionInLiters, which emissions and
            // quantity use. The quantity is updated before the flow is handed to the vehicle.
            // Speed measures read fuelRate and liters per hour. The means sample those speed
            // measures, range reads the updated means, and totals come last.
            CalculateFuelRate();
            CalculateEmissions();
            CalculateQuantity();
            SetFuelFlowToVehicle();

            CalculateMeasuresRelatedToSpeed();

            CalculateMeans();
            CalculateMeasuresRelatedToMeanSpeed();
            CalculateAccumulates();

            OnReserveDetector.Update();
        }

        private void CalculateFuelRate()
        {
            fuelRate = GetFuelRateFromVehicle();
            fuelRate /= consumptionCorrectionFactor * fuel.AirFuelRatio;
            // Negative rates are clamped to 0, so consumption can never add fuel to the tank.
            fuelRate = Mathf.Max(0, fuelRate);

            // Liters used in this step: the rate times the step length (Time.deltaTime inside
            // FixedUpdate is the fixed step), converted from grams to liters.
            deltaConsumptionInLiters = ConvertGramsToLiters(fuelRate * Time.deltaTime, fuel.Density);
            consumptionInLitersPerHour = ConvertGramsPerSecondsToLitersPerHour(fuelRate, fuel.Density);
        }

        private void CalculateEmissions()
        {
            // CO2 for the liters just consumed. CalculateAccumulates divides it by 1000 to add
            // kilograms, so with Co2 in kg per liter this value is in grams.
            emissionsCo2 = deltaConsumptionInLiters * fuel.Co2 * 1000;
        }

        private void CalculateQuantity()
        {
            // SetQuantity clamps at 0, so a dry tank stays at 0 and its fillRate becomes 0.
            SetQuantity(quantity - deltaConsumptionInLiters);
        }

        private void CalculateMeasuresRelatedToSpeed()
        {
            speed = GetVehicleSpeed();
            speed = Mathf.Abs(speed);
            // At or below minSpeed, both distance-based consumptions are 0, which keeps the
            // divisions by speed below away from near-zero speeds.
            sufficientSpeed = speed > minSpeed;

            consumption = sufficientSpeed ?
                ConvertGramsPerSecondsToLitersPer100Km(fuelRate, speed, fuel.Density) :
                0;

            consumptionInKmPerLiter = sufficientSpeed ?
                ConvertLitersPerHourToKmPerLiter(consumptionInLitersPerHour, Mathf.Abs(GetVehicleSpeedInKmPerHour())) :
                0;

            // L/100 km times Co2 gives CO2 mass per 100 km. Multiplying by 10 turns kg per 100 km
            // into grams per km (1000 g per kg over 100 km). For example, 6 L/100 km with Co2 2.3
            // gives 138.
            emissionsCo2InGramsPerKm = consumption * fuel.Co2;
            emissionsCo2InGramsPerKm *= 10;
        }

        private void CalculateMeans()
        {
            // Samples are skipped while the vehicle is off, so time spent off does not lower the
            // means.
            if (!IsVehicleOn()) return;

            meanSpeed.Add(speed);
            meanFuelRate.Add(fuelRate);
            meanConsumption.Add(consumption);
            meanConsumptionInKmPerLiter.Add(consumptionInKmPerLiter);
            meanEmissionsCo2InGramsPerKm.Add(emissionsCo2InGramsPerKm);
        }

        private void CalculateMeasuresRelatedToMeanSpeed()
        {
            sufficientMeanSpeed = meanSpeed.Mean > minSpeed;

            // Range is refreshed only while the current speed is sufficient; otherwise the last
            // value is kept. Liters divided by mean L/100 km, times 100, gives km. For example, 30
            // L at 6 L/100 km gives 500 km.
            if (sufficientSpeed)
            {
                range = quantity / MeanConsumption;
                range *= 100;
            }
        }

        private void CalculateAccumulates()
        {
            accumulateEmissionsCo2InKg += emissionsCo2 / 1000;
            accumulatedConsumptionInLiters += deltaConsumptionInLiters;
        }

        public void SetFull()
        {
            SetFillRate(1.0f);
        }

        public void SetEmpty()
        {
            SetFillRate(0.0f);
        }

        public void SetFillRate(float rate)
        {
            // The rate is a fraction of capacity. SetQuantity clamps the result, so rates above 1
            // fill the tank and negative rates empty it.
            SetQuantity(capacity * rate);
        }

        private void SetQuantity(float newQuantity)
        {
            quantity = Mathf.Clamp(newQuantity, 0, capacity);
            // fillRate is recomputed with every quantity change made here. IsFull, IsEmpty,
            // IsFine, IsReserve and the reserve detector all read it.
            fillRate = quantity / capacity;
        }

        public bool IsFull()
        {
            // Approximately is used because the fraction comes from a float division.
            return Mathf.Approximately(fillRate, 1.0f);
        }

        public bool IsEmpty()
        {
            return Mathf.Approximately(fillRate, 0.0f);
        }

        public bool IsFine()
        {
            return fillRate > fineRate;
        }

        public bool IsReserve()
        {
            return fillRate < reserveRate;
        }

        public bool IsMedium()
        {
            // Medium covers fill rates from reserveRate up to fineRate, including both bounds.
            return !IsFine() && !IsReserve();
        }

        private void FireOnReserve()
        {
            // Nothing is raised when no handler is subscribed.
            if (OnReserveDetector.HighPulse && OnReserve != null) OnReserve();
        }

        private void OnDestroy()
        {
            if (OnReserveDetector != null) OnReserveDetector.OnHigh -= FireOnReserve;
        }

        /// <summary> Converts grams per second to Liters per 100km.</summary>
        /// <param name="gramsPerSeconds">Fuel rate to convert.</param>
        /// <param name="speedInMeterPerSeconds">Speed to calculate distance.</param>
        /// <param name="densityInKgPerLiter">Density of the fuel in kg per liter.</param>
        /// <returns>Liters per 100km.</returns>
        public static float ConvertGramsPerSecondsToLitersPer100Km(float gramsPerSeconds, float speedInMeterPerSeconds, float densityInKgPerLiter)
        {
            // Derivation: g/s divided by (density × 1000) gives L/s. Dividing by speed gives
            // liters per meter, and multiplying by 100000 m gives L/100 km; the 1000 and the
            // 100000 reduce to the single 100. For example, 2 g/s at 0.75 kg/L and 20 m/s gives
            // 13.33.
            return gramsPerSeconds * 100 / (densityInKgPerLiter * speedInMeterPerSeconds);
        }

        /// <summary>
        /// 3600 s per hour divided by 1000 g per kg gives the 3.6 factor. For example, 2 g/s at
        /// density 0.75 gives 9.6 L/h.
        /// </summary>
        public static float ConvertGramsPerSecondsToLitersPerHour(float gramsPerSeconds, float densityInKgPerLiter)
        {
            // kg = 1000 g
            return gramsPerSeconds * 3.6f / densityInKgPerLiter;
        }

        public static float ConvertGramsToLiters(float grams, float densityInKgPerLiter)
        {
            // kg = 1000 g
            return grams / (1000 * densityInKgPerLiter);
        }

        private float ConvertLitersPerHourToKmPerLiter(float consumptionInLitersPerHour, float speed)
        {
            // km/h divided by L/h gives km per liter; for example, 60 km/h at 6 L/h gives 10. A
            // zero rate with a nonzero speed yields infinity, which is returned as 0.
            float value = speed / consumptionInLitersPerHour;
            return float.IsInfinity(value) ? 0 : value;
        }
    }
}
