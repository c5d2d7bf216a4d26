// The vehicle's sensor contract: motion, vibrations, temperatures, distance and time, raw and normalized, for force feedback, HUD and bus.
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    public interface ISensorController
    {
        Vector3 AccelerationRaw { get; }
        Vector3 AccelerationNormalized { get; }
        Vector3 RotationRaw { get; }
        Vector3 RotationNormalized { get; }
        float SlopePercentage { get; }
        Vector3 LocalVelocityRawInMeterPerSeconds { get; }
        float SpeedInKmPerHour { get; }
        float SpeedNormalized { get; }
        float MeanSpeedInKmPerHour { get; }
        float RpmNormalized { get; }

        float EngineVibrationRaw { get; }
        float EngineVibrationNormalized { get; }
        float EngineStartingVibrationNormalized { get; }
        float EngineStallingVibrationNormalized { get; }
        float EngineStoppingVibrationNormalized { get; }
        float GroundVibrationNormalized { get; }
        float AbsVibrationNormalized { get; }
        float SelfAligmentTorqueRaw { get; }
        float SelfAlignmentTorqueNormalized { get; }
        float SuspensionStability { get; }
        bool IsSuspensionStable { get; }

        float EngineTemperature { get; }
        float OilTemperature { get; }
        float BrakePressure { get; }

        float DistanceTraveledInKilometers { get; }
        float DistanceRecorder { get; }
        float TimeInSeconds { get; }
        float TimeInMinutes { get; }
        string TimeInHhMm { get; }
    }
}
