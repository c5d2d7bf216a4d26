using System;
using UnityEngine;
using UnityEngine.Assertions;

// The project's IFuelTank: the public surface of BaseFuelTank, which implements it.
namespace VehicleDynamics
{
    public interface IFuelTank
    {
        float FuelRate { get; }
        bool SufficientSpeed { get; }
        float Consumption { get; }
        float ConsumptionInKmPerLiter { get; }
        float ConsumptionInLitersPerHour { get; }
        float DeltaConsumption { get; }
        float AccumulatedConsumption { get; }
        float EmissionsCo2 { get; }
        float AccumulateEmissionsCo2InKg { get; }
        float MeanConsumption { get; }
        float MeanConsumptionInKmPerLiter { get; }
        float EmissionsInGramsPerKm { get; }
        float MeanEmissionsInGramsPerKm { get; }
        float Capacity { get; }
        float Quantity { get; }
        float FillRate { get; }
        float Range { get; }
        bool SufficientMeanSpeed { get; }
        event Action OnReserve;
        void SetFull();
        void SetEmpty();
        void SetFillRate(float rate);
        bool IsFull();
        bool IsEmpty();
        bool IsFine();
        bool IsReserve();
        bool IsMedium();
    }
}
