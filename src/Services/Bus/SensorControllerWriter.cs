/*
 * On each Write, copies the current sensor readings onto their data bus keys; the sensor component
 * and the bus come from the ComponentWriter base. The writer keeps no state of its own, so Dispose
 * has nothing to release.
 */
using VehicleDynamics.Sensor;

namespace TellaDor.Services.Bus
{
    public class SensorControllerWriter : ComponentWriter<ISensorController, SensorControllerWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.RpmNormalized, component.RpmNormalized);
            bus.Write(DataBusKey.VelocityNormalized, component.SpeedNormalized);
            bus.Write(DataBusKey.Velocity, component.SpeedInKmPerHour);
            bus.Write(DataBusKey.MotorOilTem, component.OilTemperature);
            // The engine temperature is published under two keys, MotorWTem and EngineTemperature,
            // so readers of either key get the same value.
            bus.Write(DataBusKey.MotorWTem, component.EngineTemperature);
            bus.Write(DataBusKey.EngineTemperature, component.EngineTemperature);
            bus.Write(DataBusKey.Odometer, component.DistanceRecorder);
            bus.Write(DataBusKey.DistanceTraveled, component.DistanceTraveledInKilometers);
            // Travel time goes out in both seconds and minutes, each taken directly from the
            // sensor.
            bus.Write(DataBusKey.TimeTravelInSeconds, component.TimeInSeconds);
            bus.Write(DataBusKey.TimeTravelInMinutes, component.TimeInMinutes);
            bus.Write(DataBusKey.AverageVelocity, component.MeanSpeedInKmPerHour);
            bus.Write(DataBusKey.BrakePressure, component.BrakePressure);
        }

        public void Dispose() { }
    }
}
