using System.Collections.Generic;

// The project's weather intensities: which intensities each kind of weather can take (sun and cloud have none).
namespace TellaDor.Services.EnvironmentService
{
    public static class EnvironmentConditions
    {
        private static readonly List<EnvironmentParams.TIntensity> None =
            new List<EnvironmentParams.TIntensity> { EnvironmentParams.TIntensity.NONE };

        private static readonly List<EnvironmentParams.TIntensity> Graded = new List<EnvironmentParams.TIntensity>
        {
            EnvironmentParams.TIntensity.LOW,
            EnvironmentParams.TIntensity.MODERATE,
            EnvironmentParams.TIntensity.HIGH
        };

        public static readonly Dictionary<EnvironmentParams.TWeather, List<EnvironmentParams.TIntensity>> IntensityDefault =
            new Dictionary<EnvironmentParams.TWeather, List<EnvironmentParams.TIntensity>>
            {
                { EnvironmentParams.TWeather.SUNNY, None },
                { EnvironmentParams.TWeather.CLOUDY, None },
                { EnvironmentParams.TWeather.RAINY, Graded },
                { EnvironmentParams.TWeather.SNOW, Graded },
                { EnvironmentParams.TWeather.HAIL, Graded },
                { EnvironmentParams.TWeather.ICY, Graded },
            };
    }
}
