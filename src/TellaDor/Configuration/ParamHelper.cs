/*
 * Supplies fallback session settings as string pairs keyed by upper-case parameter names. They
 * cover scenario, spawn point, weather, wind, traffic, vehicle and transmission, load, assist
 * systems, and breathalyzer and tiredness levels.
 */
using System.Collections.Generic;
using TellaDor.Exceptions;

namespace TellaDor.Configuration
{
    public class ParamHelper
    {
        /// <summary>
        /// Builds a new dictionary on every call, so a caller can change or add entries without
        /// affecting later callers. Entries are set through the indexer, so a repeated key would
        /// keep its later value; the 26 keys here are all distinct. Numeric settings are stored as
        /// text, with decimals written with a dot as in "0.00", and the caller must parse them.
        /// </summary>
        public static Dictionary<string, string> DefaultParams()
        {
            Dictionary<string, string> defaultParams = new Dictionary<string, string>();
            defaultParams["SCENARIO"] = "Testland";
            defaultParams["SPAWN_POINT"] = "1";
            defaultParams["SESSION_TIME"] = "300";
            defaultParams["WEATHER_TYPE"] = "SUNNY";
            defaultParams["WEATHER_INTENSITY"] = "LOW";
            defaultParams["DAYTIME"] = "DAY";
            defaultParams["WIND_INTENSITY"] = "NONE";
            defaultParams["WIND_DIRECTION"] = "NORTH";
            defaultParams["TRAFFIC_INTENSITY"] = "0.00";
            defaultParams["VEHICLE_TYPE"] = "RIGID_TRUCK";
            defaultParams["TRANSMISSION_TYPE"] = "MANUAL";
            defaultParams["CHARGE_TYPE"] = "DIVISIBLE_SOLID";
            defaultParams["WEIGHT_CHARGE"] = "0.00";
            defaultParams["CHARGE_VISCOSITY"] = "LOW";
            defaultParams["VERT_POSITION_CHARGE"] = "BOTTOM";
            defaultParams["LAT_POSITION_CHARGE"] = "MIDDLE";
            defaultParams["POSITION_CHARGE"] = "MIDDLE";
            defaultParams["ABS"] = "ACTIVATE";
            defaultParams["ASR"] = "ACTIVATE";
            defaultParams["ESP"] = "ACTIVATE";
            defaultParams["SPEED_LIMITER"] = "ACTIVATE";
            defaultParams["CRUISE_SPEED"] = "ACTIVATE";
            defaultParams["BLIND_SPOT_SENSOR"] = "ACTIVATE";
            defaultParams["PARKING_SENSOR"] = "ACTIVATE";
            defaultParams["BREATHALYZER_LEVEL"] = "NONE";
            defaultParams["TIREDNESS_LEVEL"] = "NONE";
            return defaultParams;
        }
    }
}
