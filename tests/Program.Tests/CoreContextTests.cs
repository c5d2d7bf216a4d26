using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using Xunit;

namespace Program.Tests
{
    // Who is driving (the session context): ContextService, bound by GlobalServicesInstaller with the
    // BaseStudent and BaseInstructor of GlobalInstaller, holds the session's people, variables and exercise parameters.
    public class CoreContextTests
    {
        [Fact]
        public void ContextHoldsTheSessionUntilCleared()
        {
            var context = new ContextService(new BaseStudent { Name = "Ana", ID = "42" }, new BaseInstructor());
            var ready = 0;
            context.OnServiceReady += service => ready++;

            context.GlobalInitialization();
            context.SetVariableValue("TMFilePath", "TrainingManager/Parking");
            context.SetVariableValue("SessionID", 7);
            context.ValidateParameters(new Dictionary<string, string> { ["VEHICLE_TYPE"] = "BUS" });
            context.ModifiedExerciseParameteres["WEATHER_TYPE"] = "RAIN";
            Assert.True(context.IsServiceReady && ready == 1);
            Assert.Equal("TrainingManager/Parking", context.GetVariableValue<string>("TMFilePath"));
            Assert.Equal(7, context.GetVariableValue<int>("SessionID"));
            Assert.False(context.OriginalExerciseParameteres.ContainsKey("WEATHER_TYPE"));

            context.Clear();

            Assert.Null(context.GetVariableValue<string>("TMFilePath"));
            Assert.Empty(context.OriginalExerciseParameteres);
            Assert.False(context.ExerciseParametersAreValid());
            Assert.Equal(("-", ""), (context.CurrentStudent.Name, context.CurrentStudent.ID));
        }

        [Fact]
        public void OnlyANonEmptyParameterSetIsValidatedAndAnnounced()
        {
            var context = new ContextService(new BaseStudent(), null);
            var validated = 0;
            context.OnExerciseParametersValidated += () => validated++;

            context.ValidateParameters(new Dictionary<string, string>());
            Assert.False(context.ExerciseParametersAreValid());
            context.ValidateParameters(new Dictionary<string, string> { ["SCENARIO"] = "CITY" });

            Assert.True(context.ExerciseParametersAreValid());
            Assert.Equal(1, validated);
        }
    }
}
