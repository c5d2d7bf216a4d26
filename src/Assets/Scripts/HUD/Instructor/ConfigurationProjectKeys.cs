// The project's configuration values the instructor panels fall back to (the traffic intensity levels are written
// as "0.00", "0.33", "0.66" and "1.00" in the exercise parameters).
namespace TellaDor.Configuration
{
    public static class ConfigurationProjectKeys
    {
        public const string TRAFFIC_NONE = "0.00";
    }
}
