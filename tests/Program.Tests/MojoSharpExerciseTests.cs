using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class MojoSharpExerciseTests : IDisposable
    {
        public void Dispose() => Environment.SetEnvironmentVariable("SOCRATES_STORE", null);

        // The scripts run on the VM's thread and hand their Unity calls to the main thread: frames run until done.
        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Player.Run(1);
                Thread.Sleep(5);
            }
        }

        // Job 4: the handed-over exercise's scripts are compiled by the step manager and run by its smart objects: the
        // exercise's OnStart when the load completes (a locution spoken, the wind changed), the trigger's OnHit and the spawn
        // point's OnEnter when the vehicle, respawned into each, enters it (the goal advanced, and reached at the exercise's
        // end for the school server's results).
        [Fact]
        public void ExerciseScriptsRunOnLoadAndWhenTheVehicleEntersTheTrigger()
        {
            var exercise = new TmExercise();
            exercise.SpawnPoints.Add(new TMSpawnPoint { Name = "Start", InitialSpawnPoint = true, Enabled = true });
            var bay = new TMSpawnPoint { Name = "Bay", Position = new Vector3(20, 0, 0), Enabled = true };
            bay.Scripts.Add(new TMScript { MethodName = "OnEnter", FileName = "bay" });
            exercise.SpawnPoints.Add(bay);
            var gate = new TMTrigger { Name = "Gate", Position = new Vector3(0, 0, 40), Size = new Vector3(6, 4, 2), Enabled = true };
            gate.Scripts.Add(new TMScript { MethodName = "OnHit", FileName = "gate" });
            exercise.Triggers.Add(gate);
            exercise.RuntimeScripts.Add(new TMScript { MethodName = "OnStart", FileName = "start" });
            exercise.AddGoal(new TMGoal("goal_park", 2));
            var spoken = new List<string>();
            Crosstales.RTVoice.Model.Event.SpeakCompleteEvent listen = w => spoken.Add(w.Text);
            Crosstales.RTVoice.Speaker.OnSpeakComplete += listen;
            try
            {
                DiContainer scene = TrainingManagerRuntimeTests.StartTMExercise(exercise,
                    ("start", "Locution.Play(\"loc_welcome\", false)\n Environment.ChangeWindIntensity(\"HIGH\")"),
                    ("gate", "Objective.Increase(\"goal_park\")"), ("bay", "Objective.Increase(\"goal_park\")"));
                Assert.True(scene.Resolve<IOrchestrator>().OrchestratorReady);
                var environment = scene.Resolve<IEnvironmentService>();
                RunUntil(() => environment.EnvironmentConfig.CurrentIntensityWind == EnvironmentParams.TIntensity.HIGH);
                Assert.Equal(EnvironmentParams.TIntensity.HIGH, environment.EnvironmentConfig.CurrentIntensityWind);
                Assert.Contains("Bienvenido", spoken);

                var goal = scene.Resolve<ITrainingManagerSceneService>().GetObjective(new TMGoal("goal_park", 2));
                Assert.Equal(0, goal.CurrentValue);
                scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(gate.Position, Quaternion.identity);
                RunUntil(() => goal.CurrentValue == 1);
                Assert.Equal(1, goal.CurrentValue);
                scene.Resolve<IVehicleSpawnerService>().RequestSpawnAt(bay.Position, Quaternion.identity);
                RunUntil(() => goal.CurrentValue == 2);
                Assert.Equal(2, goal.CurrentValue);

                PlayMakerFSM fsm = ExerciseRunTests.ExerciseFsm(scene);
                fsm.SendEvent("End");
                Player.Run(2);
                Assert.Equal(new[] { "goal_park" }, scene.Resolve<TellaDor.EventLog.EventHistoryLogger>().Goals);
                UnityEngine.Object.DestroyImmediate(fsm.gameObject);
            }
            finally
            {
                Crosstales.RTVoice.Speaker.OnSpeakComplete -= listen;
            }
        }

        // The editor's check before saving (ValidateExercise): a trigger placed in the scene whose OnHit script does not
        // parse makes the triggers' manager answer 18 (a script that does not parse); mended, the exercise is valid.
        [Fact]
        public void EditorCheckReportsATriggerWithABrokenScript()
        {
            DiContainer project = TrainingManagerEditorTests.BootTrainingManager();
            var menu = project.Resolve<TMDialogManager>().GetComponent<TMConfigMenu>();
            var tm = project.Resolve<TrainingManagerEditorGlobalService>();
            menu.CreateExerciseTemplate();
            menu.ConfigParams(true);
            (tm.Title, tm.Description) = ("Gate", "Drive through the gate");
            menu.LaunchNewExercise();
            Player.Run(300);
            UnityEngine.Object.FindObjectOfType<AddItemController>().CreateTrigger();
            var onHit = UnityEngine.Object.FindObjectOfType<TriggerController>().transform.Find("Scripts/OnHit").GetComponent<TMPro.TMP_InputField>();

            onHit.text = "Objective.Increase(\"goal_park\"";
            Assert.Equal(18, tm.ValidateExercise());
            onHit.text = "Objective.Increase(\"goal_park\")";
            Assert.Equal((int)TellaDor.Services.TrainingManager.ErrorCodes.VALID, tm.ValidateExercise());
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }
    }
}
