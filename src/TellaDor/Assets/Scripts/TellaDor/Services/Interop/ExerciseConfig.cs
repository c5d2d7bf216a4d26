// The project's ExerciseConfig: the exercise parameters as the school server sends them (login and exercise-info
// replies) and receives them back (session begin). Each field is the value of one exercise parameter key.
using System.Collections.Generic;

namespace TellaDor.Services
{
    public class ExerciseConfig
    {
        public string ExerciseID;
        public string SessionID;
        public string Scenario;
        public string DayTime;
        public string WeatherType;
        public string WeatherIntensity;
        public string SpawnPoint;
        public string WindIntensity;
        public string WindDirection;
        public string SessionTime;
        public string SnowThickness;
        public string VehicleType;
        public string TransmissionType;
        public string WeightCharge;
        public string ChargeType;
        public string ChargeViscosity;
        public string PositionCharge;
        public string LateralPositionCharge;
        public string VerticalPositionCharge;
        public string ABS;
        public string ASR;
        public string ESP;
        public string SpeedLimiter;
        public string CruiseSpeed;
        public string BlindSpotSensor;
        public string ParkingSensor;
        public string Chains;
        public string Inclinometer;
        public string TrafficIntensity;
        public string BreathalyzerLevel;
        public string TirednessLevel;

        public ExerciseConfig()
        {
        }

        /// <summary>Takes the values of the exercise parameters (keys as InteropFsmStateAction writes them).</summary>
        public ExerciseConfig(Dictionary<string, string> parameters)
        {
            if (parameters == null) return;
            Scenario = Value(parameters, "SCENARIO");
            DayTime = Value(parameters, "DAYTIME");
            WeatherType = Value(parameters, "WEATHER_TYPE");
            WeatherIntensity = Value(parameters, "WEATHER_INTENSITY");
            SpawnPoint = Value(parameters, "SPAWN_POINT");
            WindIntensity = Value(parameters, "WIND_INTENSITY");
            WindDirection = Value(parameters, "WIND_DIRECTION");
            SessionTime = Value(parameters, "SESSION_TIME");
            SnowThickness = Value(parameters, "SNOW_THICKNESS");
            VehicleType = Value(parameters, "VEHICLE_TYPE");
            TransmissionType = Value(parameters, "TRANSMISSION_TYPE");
            WeightCharge = Value(parameters, "WEIGHT_CHARGE");
            ChargeType = Value(parameters, "CHARGE_TYPE");
            ChargeViscosity = Value(parameters, "CHARGE_VISCOSITY");
            PositionCharge = Value(parameters, "POSITION_CHARGE");
            LateralPositionCharge = Value(parameters, "LAT_POSITION_CHARGE");
            VerticalPositionCharge = Value(parameters, "VERT_POSITION_CHARGE");
            ABS = Value(parameters, "ABS");
            ASR = Value(parameters, "ASR");
            ESP = Value(parameters, "ESP");
            SpeedLimiter = Value(parameters, "SPEED_LIMITER");
            CruiseSpeed = Value(parameters, "CRUISE_SPEED");
            BlindSpotSensor = Value(parameters, "BLIND_SPOT_SENSOR");
            ParkingSensor = Value(parameters, "PARKING_SENSOR");
            Chains = Value(parameters, "CHAINS");
            Inclinometer = Value(parameters, "INCLINOMETER");
            TrafficIntensity = Value(parameters, "TRAFFIC_INTENSITY");
            BreathalyzerLevel = Value(parameters, "BREATHALYZER_LEVEL");
            TirednessLevel = Value(parameters, "TIREDNESS_LEVEL");
        }

        static string Value(Dictionary<string, string> parameters, string key)
        {
            string value;
            return parameters.TryGetValue(key, out value) ? value : null;
        }
    }
}
