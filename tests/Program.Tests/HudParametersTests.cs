using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    // Exercise parameters: on the booted free-practice screen a value a parameter widget publishes on
    // the EventHUB reaches the parameters summary (HCOM_ExerciseParameters); the values the widgets store in their
    // parent component are applied on accept (SaveParameters), and the exercise the login put in the context stays.
    public class HudParametersTests
    {
        [Fact]
        public void PublishedValueShowsInTheSummaryAndAcceptKeepsTheExerciseWithTheStoredParameters()
        {
            var project = StartTests.Boot(TestData.Folder);
            var context = project.Resolve<IContextService>();
            var configuration = project.Resolve<IConfiguration>();
            var exercise = new ExerciseConfiguration(configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]]);
            context.CurrentExerciseConfiguration = exercise;
            var data = ScriptableObject.CreateInstance<FreePracticeScreenData>();
            (data.Exercises, data.ExerciseConfiguration) = (new Exercises { Course = new Course[0] }, exercise);
            project.Resolve<IGUIService>().ChangeScreen("FreePracticeScreen", data);

            var hub = project.Resolve<IEventHUB>();
            hub.Publish(new ExerciseParamValue("scenario", "Scenario", "", "Mineland", "Mineland", "") { HasTraffic = "0", AdditionalInfo = new Param[0] });
            hub.Publish(new ExerciseParamValue("dayTime", "Locution_0140", "", "NIGHT", "Locution_0140", ""));
            var parameters = Object.FindObjectOfType<HCOM_CoursesTeachingPlan>();
            parameters.StoreParameter("DAYTIME", "NIGHT");
            parameters.SaveParameters();

            Assert.Equal("Noche", Object.FindObjectOfType<HDES_ExerciseParameters>().ParamTitle.text);
            Assert.Same(exercise, context.CurrentExerciseConfiguration);
            Assert.Equal("NIGHT", context.OriginalExerciseParameteres["DAYTIME"]);
        }
    }
}
