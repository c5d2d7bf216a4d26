using AwesomeTechnologies.VegetationStudio;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.StandIn;
using VehiclePhysics;
using VehicleDynamics;
using Xunit;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace Program.Tests
{
    public class WorldEnvironmentTests
    {
        // Job (environment in the exercise): the exercise's rain at the parameter database's middle intensity is moderate
        // rain (its Enviro preset) and makes the asphalt wet; the instructor's sunny sky takes no intensity (the clear-sky
        // preset) and dries it; his heavy rain at night with strong wind sets the Enviro preset and the hour, makes the
        // asphalt wet and blows on the vehicle; heavy snow makes it icy and covers the vegetation, whose density and
        // distances are the scenario's (Scenery/VegetationSetting).
        [Fact]
        public void WeatherDaytimeAndWindSetTheSkyTheGripAndTheWind()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
            {
                var parameters = project.Resolve<IContextService>().OriginalExerciseParameteres;
                parameters["WEATHER_TYPE"] = "RAINY";
                parameters["WEATHER_INTENSITY"] = project.Resolve<IConfiguration>().OriginalSimParametersDB.GetParamByID("WEATHER_INTENSITY").Values[1].Value;
            });
            var environment = scene.Resolve<IEnvironmentService>();
            scene.Resolve<TellaDor.Signals.SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(60);
            GroundMaterial asphalt = Object.FindObjectOfType<ExtendedGroundMaterialManager>().GroundMaterials[0];
            Assert.Equal(("Light Rain", TIntensity.MODERATE), (EnviroSky.instance.Weather.currentActiveWeatherPreset.Name, environment.EnvironmentConfig.CurrentIntensity));
            Assert.Equal(0.7f, asphalt.grip, 3);
            var vegetation = VegetationStudioManager.Instance.VegetationSystemList[0].VegetationSettings;
            Assert.Equal((0.5f, 0.7f, 300f), (vegetation.TreeDensity, vegetation.GrassDensity, vegetation.AdditionalTreeMeshDistance));

            environment.SetModifier(TWeather.SUNNY);
            Player.Run(10);
            Assert.Equal(("Clear Sky", TIntensity.NONE), (EnviroSky.instance.Weather.currentActiveWeatherPreset.Name, environment.EnvironmentConfig.CurrentIntensity));
            Assert.Equal(1f, asphalt.grip);

            environment.SetModifier(TWeather.RAINY);
            environment.SetIntensity(TIntensity.HIGH);
            environment.SetModifier(TDaytime.NIGHT);
            environment.SetWindIntensity(TIntensity.HIGH);
            Player.Run(10);
            Assert.Equal("Heavy Rain", EnviroSky.instance.Weather.currentActiveWeatherPreset.Name);
            Assert.Equal(23f, EnviroSky.instance.GameTime.Hours);
            Assert.Equal(0.7f, asphalt.grip, 3);
            Assert.Equal(37f, scene.Resolve<IPhysicEnvironmentService>().WindManager.mainVelocity.magnitude, 3);

            environment.SetModifier(TWeather.SNOW);
            Player.Run(10);
            Assert.Equal("Heavy Snow", EnviroSky.instance.Weather.currentActiveWeatherPreset.Name);
            Assert.Equal(0.2f, asphalt.grip, 3);
            Assert.Equal(1f, VegetationStudioManager.Instance.VegetationSystemList[0].EnvironmentSettings.SnowAmount);
        }
    }
}
