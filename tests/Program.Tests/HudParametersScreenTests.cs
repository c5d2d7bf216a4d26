using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Issue job 4 (parameters screen): the free-practice screen has a button for each parameter of the database; a
    // value chosen on one (right arrow) is stored in the screen's component, accepting (SaveParameters, as the accept
    // button does) puts the parameters in the context, and the exercise that loads next reads it.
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
                Object.FindObjectOfType<HCOM_CoursesTeachingPlan>().SaveParameters();
            });

            Assert.Equal("LOW", scene.Resolve<IVehicleConfigurationParserService>().WindIntesity);
        }
    }
}
