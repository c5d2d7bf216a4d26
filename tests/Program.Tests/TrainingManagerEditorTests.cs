using System.IO;
using System.Linq;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrainingManagerEditorTests
    {
        // The TM start (Application.xml naming the TM product, as `-Configuration_ProductModel TM` does); the project's container.
        internal static DiContainer BootTrainingManager()
        {
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace(
                "key=\"Configuration_ProductModel\" value=\"ObrirexCar\"", "key=\"Configuration_ProductModel\" value=\"TM\""));
            return StartTests.Boot(data);
        }

        // Job 1 (editor), from the TM start, through the menu view's buttons and fields as the host's clicks and typing reach
        // them: a new exercise with its parameters, duration, a locution and a goal is saved (.tm, .loc, .zip), then, after
        // another new one, reopened from the file panel with all of these back and the wizard on its next page.
        [Fact]
        public void ExerciseCreatedInTheEditorIsSavedAndReopened()
        {
            DiContainer project = BootTrainingManager();
            var dialog = project.Resolve<TMDialogManager>();
            var menu = dialog.GetComponent<TMConfigMenu>();
            var tm = project.Resolve<TrainingManagerEditorGlobalService>();

            menu.CreateExerciseTemplate();
            menu.ConfigParams(true);
            tm.Title = "Parking";
            tm.Description = "Park between the cones";
            tm.AddExerciseParam("VEHICLE_TYPE", "URBAN_BUS", false);
            dialog.transform.Find("TimePage/15min").GetComponent<Toggle>().isOn = true;
            dialog.LocutionAlias.text = "loc_hello";
            dialog.LocutionText.text = "Hola";
            dialog.StoreLocution();
            dialog.GoalAlias.text = "goal_park";
            dialog.GoalText.text = "Aparca entre los conos";
            dialog.GoalCount.text = "2";
            dialog.StoreGoal();
            menu.SaveExerciseTemplate();
            string path = Path.Combine(tm.ExercisePath, tm.Exercise.Id + ".tm");
            Assert.True(File.Exists(tm.ExercisePath + ".zip"));

            menu.CreateExerciseTemplate();
            SFB.StandaloneFileBrowser.Answer = new[] { path };
            dialog.OpenFileList(0);

            Assert.Equal(("Parking", 900), (tm.Exercise.Title, tm.Exercise.ExerciseTime));
            Assert.Equal("URBAN_BUS", tm.Exercise.Parameters.Single(p => p.key == "VEHICLE_TYPE").value);
            Assert.Equal("Hola", tm.GetLocution("loc_hello").Text);
            TMGoal goal = Assert.Single(tm.DataSources.SelectedGoals);
            Assert.Equal(("goal_park", 2, "Aparca entre los conos"), (goal.Alias, goal.Repetitions, goal.Text));
            Assert.False(dialog.transform.Find("StartPage").gameObject.activeSelf);
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }
    }
}
