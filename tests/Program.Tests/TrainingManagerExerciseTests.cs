using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine.StandIn;
using Xunit;

namespace Program.Tests
{
    public class TrainingManagerExerciseTests
    {

        // The configuration GlobalInstaller makes, read from the shipped data/.
        internal static DefaultConfiguration ShippedConfiguration()
        {
            Player.DataPath = TestData.Folder;
            var configuration = new DefaultConfiguration();
            configuration.Initialize();
            return configuration;
        }

        // An exercise made and saved in the editor (TMConfigMenu.CreateExerciseTemplate, then SaveExerciseTemplate): its path.
        private static string SaveInEditor(DefaultConfiguration configuration)
        {
            var editor = new TrainingManagerEditorGlobalService(configuration, null, new LocalizationService(configuration), null);
            editor.Id = "ex" + System.Guid.NewGuid().ToString("N");
            editor.CreateExerciseTemplate();
            editor.CreateExerciseFolders();
            editor.Title = "Parking";
            editor.Description = "Park between the cones";
            editor.AddOrModifyExerciseLocution("goal_park", "Aparca entre los conos");
            editor.AddExerciseGoal(new TMGoal("goal_park", 2));
            editor.SaveExerciseTemplate();

            return Path.Combine(editor.ExercisePath, editor.Exercise.Id + ".tm");
        }

        // Job (Training Manager editor, then the simulator): the saved .tm (<ExercisesDB>) and its locutions file are
        // played by TrainingManagerGlobalService.LoadExercise: the exercise becomes the context's current one, its
        // goals the objectives and its locutions localized texts.
        [Fact]
        public void ExerciseSavedInTheEditorLoadsForASimulationRun()
        {
            var saved = Player.DataPath;
            try
            {
                var configuration = ShippedConfiguration();
                Player.DataPath = Directory.CreateTempSubdirectory("tm").FullName;
                string path = SaveInEditor(configuration);

                var localization = new LocalizationService(configuration);
                var context = new ContextService(new BaseStudent(), null);
                var player = new TrainingManagerGlobalService();
                Inject(player, configuration, context, localization);
                IExerciseTemplate loaded = player.LoadExercise(path);

                Assert.Equal("Parking", loaded.Title);
                Assert.Contains(loaded.Parameters, p => p.key == "SESSION_TIME");
                Assert.Same(loaded, context.CurrentExerciseConfiguration.ExerciseTemplate);
                Assert.Equal(2, player.GetObjectives().Single(g => g.Alias == "goal_park").Repetitions);
                Assert.Equal("Aparca entre los conos", localization.Get("goal_park"));
            }
            finally
            {
                Player.DataPath = saved;
            }
        }

        // The editor checks an exercise before saving it and names the first thing missing: no exercise, then the
        // title, then the description (the item managers come after).
        [Fact]
        public void EditorValidationNamesTheFirstMissingField()
        {
            var saved = Player.DataPath;
            try
            {
                var configuration = ShippedConfiguration();
                Player.DataPath = Directory.CreateTempSubdirectory("tm").FullName;
                var editor = new TrainingManagerEditorGlobalService(configuration, null, new LocalizationService(configuration), null);
                Assert.Equal((int)TellaDor.Services.TrainingManager.ErrorCodes.UNATTENDED, editor.ValidateExercise());

                editor.Id = "ex1";
                editor.CreateExerciseTemplate();
                Assert.Equal((int)TellaDor.Services.TrainingManager.ErrorCodes.TITLE_NOT_DEFINED, editor.ValidateExercise());
                editor.Title = "Parking";
                Assert.Equal((int)TellaDor.Services.TrainingManager.ErrorCodes.DESCRIPTION_NOT_DEFINED, editor.ValidateExercise());
                editor.Description = "Park between the cones";
                Assert.Equal((int)TellaDor.Services.TrainingManager.ErrorCodes.VALID, editor.ValidateExercise());
            }
            finally
            {
                Player.DataPath = saved;
            }
        }

        private static void Inject(object target, params object[] services)
        {
            var container = new Zenject.DiContainer();
            container.BindInstance((IConfiguration)services[0]);
            container.BindInstance((IContextService)services[1]);
            container.BindInstance((ILocalizationService)services[2]);
            container.Inject(target);
        }
    }
}
