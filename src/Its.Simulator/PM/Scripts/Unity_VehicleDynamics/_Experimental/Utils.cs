/*
 * Static helpers that read the vehicle's integer data bus and convert values to floats, plus unit
 * constants and physics estimates. Bus values are fixed-point integers divided by a resolution:
 * 1000 by default and 10000 for pedal inputs. Engine rpm limits come from the Engine internal
 * object, with a fallback supplied by the caller. Top speed is estimated from wheel radius, gear
 * ratios and maximum rpm.
 */
using UnityEngine;
using VehiclePhysics;
using System.Linq;

namespace VehicleDynamics
{
    public static class Utils
    {
        public const float MeterPerSecond2KilometerPerHour = 3.6f;
        /// <summary>
        /// Rounded from 1/3.6, which is 0.2777…
        /// </summary>
        public const float KilometerPerHour2MeterPerSecond = 0.277f;
        /// <summary>
        /// Rounded from 2π/60.
        /// </summary>
        public const float Rpm2RadPerSecond = 0.1047f;

        public static float ODBII2Float(int ODBIIValueFormat, float resolution = 1000)
        {
            // Example: a bus value of 12345 at the default resolution of 1000 gives 12.345.
            return ODBIIValueFormat / resolution;
        }

        public static int Float2ODBII(float floatValueFormat, float resolution = 1000)
        {
            // The cast truncates toward zero, so 1.2349 becomes 1234.
            return (int)(floatValueFormat * resolution);
        }

        public static float SpeedInMeterPerSecond(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.Speed);
            return ODBII2Float(value);
        }

        public static float MaxSpeedInKmPerHour(VehicleBase vehicle, float defaultValue)
        {
            // Vehicles that are not a VPVehicleController, and null, get defaultValue.
            var vp = vehicle as VPVehicleController;
            if (vp != null)
                return MaxSpeedInKmPerHour(vp);
            else
                return defaultValue;
        }

        public static float GetMaxRpm(VehicleBase vehicle, float defaultValue)
        {
            // A null result falls back to defaultValue; a non-Engine object makes the cast throw.
            var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
            if (engine != null)
                return engine.settings.maxRpm;
            return defaultValue;
        }

        public static float GetIdleRpm(VehicleBase vehicle, float defaultValue)
        {
            var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
            if (engine != null)
                return engine.settings.idleRpm;
            return defaultValue;
        }


        public static float GetMinRpm(VehicleBase vehicle, float defaultValue)
        {
            var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
            if (engine != null)
            {
                var settings = engine.settings;
                // Example: an idle rpm of 800 with a stall bias of 0.5 gives 400.
                return settings.idleRpm * settings.stallBias;
            }
            return defaultValue;
        }

        public static float MaxSpeedInKmPerHour(VPVehicleController vehicle)
        {
            // Takes the radius from wheel 0 and treats the last forward ratio as top gear; Last
            // throws when the array is empty.
            float wheelRadius = vehicle.wheelState[0].wheelCol.radius;
            float differentialRatio = vehicle.differential.gearRatio;
            float lastGearRatio = vehicle.gearbox.forwardGearRatios.Last();
            float maxRpm = vehicle.engine.maxRpm;
            return MaxSpeedInKmPerHour(wheelRadius, differentialRatio, lastGearRatio, maxRpm);
        }

        public static float MaxSpeedInKmPerHour(float wheelRadius, float differentialRatio, float lastGearRatio, float maxRpm)
        {
            float maxRpmInRadPerSeconds = maxRpm * Rpm2RadPerSecond;
            // Example: radius 0.3, maxRpm 6000, differential 4 and last gear 0.8 give 628.2 rad/s,
            // then 0.3 × 628.2 / 3.2 = 58.9 m/s, which is 212 km/h after the next line; despite
            // its name, the variable ends up holding km/h.
            float maxVelocityInMetersPerSecond = wheelRadius * maxRpmInRadPerSeconds / (differentialRatio * lastGearRatio);
            maxVelocityInMetersPerSecond *= MeterPerSecond2KilometerPerHour;
            return maxVelocityInMetersPerSecond;
        }

        public static float TheoricalBrakingDistanceInMeters(VehicleBase vehicle)
        {
            float speedInMetersPerSecond = SpeedInMeterPerSecond(vehicle);
            float pitch = vehicle.transform.localEulerAngles.x * Mathf.Deg2Rad;
            float frictionCoefficientOnRoad = 0.65f;
            float gravityInMetersPerSquareSecond = 9.807f;
            // Uses v² / (2μg·cos pitch) with a fixed friction of 0.65. Example: 20 m/s on flat
            // ground gives 400 / 12.75, about 31.4 m.
            return (speedInMetersPerSecond * speedInMetersPerSecond) / (2 * frictionCoefficientOnRoad * gravityInMetersPerSquareSecond * Mathf.Cos(pitch));
        }

        public static float GetBraking(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Brake);
            // Brake input is stored at 10000 per unit, so 500 gives 0.05, which IsBraking does not
            // count because its test is strictly greater than 0.05.
            return ODBII2Float(value, 1e4f);
        }

        public static bool IsBraking(VehicleBase vehicle)
        {
            return GetBraking(vehicle) > 0.05f;
        }

        public static int GetGearboxGear(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleData.GearboxGear);
        }

        public static bool IsGearboxShifting(VehicleBase vehicle)
        {
            var gearboxShifting = vehicle.data.Get(Channel.Vehicle, VehicleData.GearboxShifting);
            return gearboxShifting == 1;
        }

        public static float GetRpm(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.EngineRpm);
            return ODBII2Float(value);
        }

        public static float GetEngineTorque(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.EngineTorque);
            return ODBII2Float(value);
        }

        public static float GetEnginePower(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.EnginePower);
            return ODBII2Float(value);
        }

        public static float GetEngineLoad(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.EngineLoad);
            return ODBII2Float(value);
        }

        public static float GetEngineFuelRate(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Vehicle, VehicleData.EngineFuelRate);
            return ODBII2Float(value);
        }

        public static bool IsEngineWorking(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineWorking) > 0;
        }

        public static bool IsEngineStalled(VehicleBase vehicle)
        {
            // Only exactly 1 counts as stalled, while IsEngineWorking accepts any positive value.
            return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineStalled) == 1;
        }


        public static int GetKeyState(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Key);
        }

        public static bool IsOff(VehicleBase vehicle)
        {
            // A negative key state counts as off.
            return GetKeyState(vehicle) < 0;
        }

        public static float GetClutchPedal(VehicleBase vehicle)
        {
            int value = vehicle.data.Get(Channel.Input, VehiclePhysics.Inputs.Clutch);
            return ODBII2Float(value, 10000);
        }
    }
}
