using UnityEngine;

// The project's vehicle sensor readings (the sensor controller inside a user vehicle): time, speed, distance,
// accelerations and rotations (raw and normalized), vibrations, self-aligning torque, suspension stability and
// temperatures, read by the force feedback, the telemetry HUD, the audio and the data-bus writer.
namespace VehicleDynamics.Sensor
{
    public interface ISensorController
    {
        float TimeInSeconds { get; }
        float TimeInMinutes { get; }
        string TimeInHhMm { get; }

        float SpeedInKmPerHour { get; }
        float MeanSpeedInKmPerHour { get; }
        float SpeedNormalized { get; }
        float RpmNormalized { get; }
        Vector3 LocalVelocityRawInMeterPerSeconds { get; }
        float DistanceTraveledInKilometers { get; }
        float DistanceRecorder { get; }

        Vector3 AccelerationNormalized { get; }
        Vector3 AccelerationRaw { get; }
        Vector3 RotationNormalized { get; }
        Vector3 RotationRaw { get; }
        float SlopePercentage { get; }

        float EngineVibrationNormalized { get; }
        float EngineVibrationRaw { get; }
        float EngineStartingVibrationNormalized { get; }
        float EngineStallingVibrationNormalized { get; }
        float EngineStoppingVibrationNormalized { get; }
        float GroundVibrationNormalized { get; }
        float AbsVibrationNormalized { get; }

        float SelfAlignmentTorqueNormalized { get; }
        float SelfAligmentTorqueRaw { get; }
        float SuspensionStability { get; }
        bool IsSuspensionStable { get; }

        float EngineTemperature { get; }
        float OilTemperature { get; }
        float BrakePressure { get; }
    }
}
