// The project's environment parameter kinds: weather, time of day, intensities, wind direction, the vegetation package and the road and
// weather modifiers the instructor or the exercise can switch on.
namespace TellaDor.Services.EnvironmentService
{
    public static class EnvironmentParams
    {
        public enum TIntensity
        {
            NONE,
            LOW,
            MODERATE,
            HIGH
        }

        public enum TWeather
        {
            SUNNY,
            CLOUDY,
            RAINY,
            SNOW,
            HAIL,
            ICY
        }

        public enum TDaytime
        {
            DAWN,
            DAY,
            CLEAR_DAY,
            DUSK,
            NIGHT
        }

        public enum TDirection
        {
            NORTH,
            SOUTH,
            EAST,
            WEST
        }

        public enum TModifier
        {
            FOG,
            OIL,
            AQUAPLANING,
            DEGRADEDASPHALT,
            ICYADHERENCE
        }

        public enum TVegetation
        {
            DEFAULT,
            SNOW
        }

        public enum TModifiers
        {
            NONE,
            SUNNY,
            CLOUDY,
            RAINY,
            SNOW,
            HAIL,
            ICY,
            FOG,
            WIND,
            DAYTIME,
            OIL,
            AQUAPLANING,
            DEGRADED_ASPHALT,
            ICY_ADHERENCE
        }
    }
}
