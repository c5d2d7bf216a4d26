/*
 * Defines a custom performance chart that, on each record step, logs the vehicle's yaw rate, its
 * speed and the first wheel's steer angle into three channels.
 */
using EdyCommonTools;
using UnityEngine;
using VehiclePhysics;

public class RalleriaDiagnosticsChart : PerformanceChart
{
    DataLogger.Channel angularSpeed;
    DataLogger.Channel speed;
    DataLogger.Channel wheel;

    public override string Title()
    {
        return "Ralleria Diagnosis";
    }

    public override void SetupChannels()
    {
        angularSpeed = dataLogger.NewChannel("Angular Speed", GColor.yellow, 8.0f);
        angularSpeed.scale = 3;
        angularSpeed.valueFormat = "0.0 rad/s";

        speed = dataLogger.NewChannel("Speed", GColor.cyan, 4.0f);
        // Scales speed so that maxSpeed plots at 5; with a maxSpeed of 50 the factor is 0.1.
        speed.scale = 1 / reference.maxSpeed * 5;
        speed.valueFormat = "0.0 m/s";

        wheel = dataLogger.NewChannel("Wheel", GColor.red, 0.0f);
        wheel.valueFormat = "0.0 º";
        // A 30° steer angle plots as 0.6.
        wheel.scale = 0.02f;
    }

    public override void RecordData()
    {
        // Fast-access channel to Y-axis angular speed
        var angularSpeedValue = vehicle.cachedRigidbody.angularVelocity.y;
        angularSpeed.Write(angularSpeedValue);

        var speedVP = vehicle.data.Get(Channel.Vehicle);
        // The stored speed is divided by 1000 to give the m/s shown by the channel format.
        float speedThousand = (float)speedVP[VehicleData.Speed] / 1000.0f;
        speed.Write(speedThousand);

        // Index 0 is the first wheel in the vehicle's wheel list.
        VehicleBase.WheelState wheelState = vehicle.wheelState[0];
        wheel.Write(wheelState.steerAngle);
    }
}
