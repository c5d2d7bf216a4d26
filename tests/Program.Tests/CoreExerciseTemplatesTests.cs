using System.IO;
using TellaDor;
using TellaDor.Configuration;
using Xunit;

namespace Program.Tests
{
    // Exercise templates: the Training Manager editor saves an exercise as a plain .tm template database
    // (SaveExerciseTemplate) and the Training Manager runtime reads it back as a TM exercise (LoadExercise).
    public class CoreExerciseTemplatesTests
    {
        [Fact]
        public void SavedTrainingManagerExerciseLoadsBackWithItsParameterDomains()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("tm").FullName, "Parking.tm");
            var db = new ExerciseTemplateDB();
            db.AddTemplate(new ExerciseTemplate("Parking", "Park", "Park the truck")
            {
                ExerciseTime = 600,
                Parameters = new[] { new Param("VEHICLE_TYPE", "TRUCK", new[] { "TRUCK", "BUS" }) },
            });
            db.AddTemplate(new ExerciseTemplate("Parking", "Second copy", ""));

            ExerciseTemplateDB.SaveExerciseTemplateFile(db, file);
            var loaded = ExerciseTemplateDB.LoadExerciseTemplateFile(file, isTmExercise: true);

            var template = loaded.GetTemplate("Parking");
            Assert.Same(template, loaded.GetTemplate());
            Assert.Equal(("Park", 600), (template.Title, template.ExerciseTime));
            var vehicle = Assert.Single(template.Parameters);
            Assert.Equal(("VEHICLE_TYPE", "TRUCK"), (vehicle.key, vehicle.value));
            Assert.Equal(new[] { "TRUCK", "BUS" }, vehicle.values);
            Assert.Null(loaded.GetTemplate("Overtaking"));
        }
    }
}
