using System.IO;
using TellaDor.Configuration;
using Xunit;

namespace Program.Tests
{
    public class ParamDBTests
    {

        [Fact]
        public void ShippedEncryptedExerciseParametersLoad()
        {
            var db = ParamDB.LoadConfigFile(Path.Combine(TestData.Folder, "configuration/data/ExerciseParameters.xml"));

            Assert.Equal("Testland", db.GetParamByID("SCENARIO").value);
            Assert.Contains(db.GetParamByID("VEHICLE_TYPE").Values, v => v.Value == "URBAN_BUS");
        }

        [Fact]
        public void SavedDatabaseIsEncryptedAndFindsAParameterByKeyOrAlias()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("paramdb").FullName, "params.xml");
            var db = new ParamDB();
            db.Parameters = new[] { new ExerciseParam("Exercise_Duration", "600", "Duration", "Seconds") { Alias = "duration" } };

            ParamDB.SaveConfigFile(db, file);
            var loaded = ParamDB.LoadConfigFile(file);

            Assert.DoesNotContain("Exercise_Duration", File.ReadAllText(file));
            Assert.Equal("600", loaded.GetParamByID("Exercise_Duration").value);
            Assert.Same(loaded.GetParamByID("Exercise_Duration"), loaded.GetParamByID("duration"));
        }

        [Fact]
        public void ParameterAddedToANewDatabaseIsFoundByItsKey()
        {
            var db = new ParamDB();
            db.AddParameter(new ExerciseParam("SESSION_TIME", "1800", "Time", "Seconds"));

            Assert.Equal("1800", db.GetParamByID("SESSION_TIME").value);
        }
    }
}
