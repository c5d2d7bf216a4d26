using System.IO;
using System.Linq;
using RouteCreator;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrainingManagerLaunchTests
    {
        // Jobs 2 and 1 (scene part), from the TM start: the menu's LaunchNewExercise runs the new exercise in the simulation
        // scene through the TM orchestrator, whose list starts the editor scene service. There the add-item panel places a
        // spawn point and a trigger, the trigger is moved and deleted through the commands with undo and redo, the trainee's
        // route is drawn on the scenery's lanes (its leaves clicked, the confirm dialog accepted); saved and reopened, the
        // exercise has them back.
        [Fact]
        public void LaunchedExerciseIsEditedInTheSceneSavedAndReopened()
        {
            DiContainer project = TrainingManagerEditorTests.BootTrainingManager();
            var menu = project.Resolve<TMDialogManager>().GetComponent<TMConfigMenu>();
            var tm = project.Resolve<TrainingManagerEditorGlobalService>();
            menu.CreateExerciseTemplate();
            menu.ConfigParams(true);
            tm.Title = "Route";
            tm.Description = "Drive to the end";
            menu.LaunchNewExercise();
            Player.Run(300);

            var scene = Object.FindObjectOfType<TrainingManagerEditorSceneService>();
            Assert.True(scene.IsServiceReady);
            var add = Object.FindObjectOfType<AddItemController>();
            add.transform.position = new Vector3(3, 0, 4);
            add.CreateSpawnPoint();
            add.transform.position = new Vector3(10, 0, 10);
            add.CreateTrigger();
            GameObject trigger = Object.FindObjectOfType<TriggerController>().gameObject;
            scene.Execute(new MoveItemCommand(trigger, trigger.transform.position, new Vector3(12, 0, 10)));
            scene.DeleteItem(trigger, TMItemType.Trigger);
            scene.Undo();
            scene.Undo();
            scene.Redo();
            Assert.Equal(12, Assert.Single(tm.Exercise.TrainingManagerExercise.Triggers).Position.x);

            scene.CreateUserVehicleRoute();
            Object.FindObjectsOfType<Leaf>().First(l => l.LaneId == 0 && l.PointId == 0).OnClick();
            Player.Run(1);
            Object.FindObjectsOfType<Leaf>().First(l => l.LaneId == 0 && l.PointId == 2 && l.GetType() == typeof(Leaf)).OnClick();
            Player.Run(2);
            Object.FindObjectOfType<TMRuntimeDialog>().transform.Find("Panel/Confirm").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            menu.SaveExerciseTemplate();
            string path = Path.Combine(tm.ExercisePath, tm.Exercise.Id + ".tm");
            tm.LoadExerciseTemplate(path);
            var exercise = tm.Exercise.TrainingManagerExercise;
            Assert.Equal(new Vector3(0, 0, 0), exercise.SpawnPoints[0].Position); // the route's start, made the initial one
            Assert.Equal(new Vector3(3, 0, 4), exercise.SpawnPoints[1].Position);
            Assert.Equal(12, Assert.Single(exercise.Triggers).Position.x);
            Assert.Equal(3, exercise.Routes.userVehicle.Count);
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }
    }
}
