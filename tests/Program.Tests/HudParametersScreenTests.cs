using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Parameters screen: the free-practice screen has a button for each parameter of the database; a
    // value chosen on one (right arrow) is stored in the screen's component, accepting (SaveParameters, as the accept
    // button does) puts the parameters in the context, and the exercise that loads next reads it. The arrows reach every
    // vehicle of the vehicle database (the tanker) and every daytime (dawn, dusk): the exercise spawns the tanker at dusk.
    // Selecting a button (the HUD's atlases load from their placeholder bundle) logs nothing and the next one selects.
    public class HudParametersScreenTests
    {
        [Fact]
        public void ParameterChosenOnTheScreenReachesTheLoadedExercise()
        {
            DiContainer scene = ExerciseRunTests.StartExercise(menu: project =>
            {
                var data = ScriptableObject.CreateInstance<FreePracticeScreenData>();
                data.Exercises = new Exercises { Course = new Course[0] };
                project.Resolve<IGUIService>().ChangeScreen("FreePracticeScreen", data);
                var buttons = Object.FindObjectsOfType<HWID_ExerciseParameterHSelectionButton>();
                Assert.Equal(project.Resolve<TellaDor.Configuration.IConfiguration>().OriginalSimParametersDB.Parameters.Length, buttons.Length);
                var wind = buttons.Single(b => b.name == "Param_WIND_INTENSITY");
                wind.RightArrowClick();
                Assert.Equal("< LOW >", wind.SelectionValueLabel.text);
                var vehicle = buttons.Single(b => b.name == "Param_VEHICLE_TYPE");
                var daytime = buttons.Single(b => b.name == "Param_DAYTIME");
                var exceptions = new List<string>();
                Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
                Application.logMessageReceived += log;
                EventSystem.current.SetSelectedGameObject(vehicle.gameObject);
                EventSystem.current.SetSelectedGameObject(daytime.gameObject);
                Application.logMessageReceived -= log;
                Assert.Empty(exceptions);
                Assert.Equal(daytime.gameObject, EventSystem.current.currentSelectedGameObject);
                vehicle.LeftArrowClick();
                Assert.Equal("< TANKER_TRUCK >", vehicle.SelectionValueLabel.text);
                daytime.LeftArrowClick();
                Assert.Equal("< DAWN >", daytime.SelectionValueLabel.text);
                daytime.RightArrowClick();
                daytime.RightArrowClick();
                Assert.Equal("< DUSK >", daytime.SelectionValueLabel.text);
                Object.FindObjectOfType<HCOM_CoursesTeachingPlan>().SaveParameters();
            });

            Assert.Equal("LOW", scene.Resolve<IVehicleConfigurationParserService>().WindIntesity);
            scene.Resolve<TellaDor.Signals.SpawnRequestedSignalByTransform>().Fire(scene.Resolve<ISpawnPointService>().GetSpawnPointByIndex(1).transform);
            Player.Run(10);
            Assert.Equal("TANKER_TRUCK", scene.Resolve<IVehicleService>().StaticInfo.MenuKey);
            Assert.Equal((EnvironmentParams.TDaytime.DUSK, 19.5f), (scene.Resolve<IEnvironmentService>().EnvironmentConfig.CurrentDaytime, EnviroSky.instance.GameTime.Hours));
        }
    }
}
