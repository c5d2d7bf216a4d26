using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using HutongGames.PlayMaker;
using MojoSharp;
using MojoSharp.SmartObjects;
using RouteCreator;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class TrainingManagerRuntimeTests : IDisposable
    {
        public void Dispose() => Environment.SetEnvironmentVariable("SOCRATES_STORE", null);

        // Behind the licence check, in Simulation mode: the school server (its store is the simulator's TM folder, where it
        // downloads TM files) hands the teaching plan's exercise E1 over with its TM file TM/Parking.tm, its locutions and
        // scripts; the FSM's exercise info (ExerciseInfoAction) loads it into the context, the network starts and the
        // simulation scene loads (build index 1) until its orchestrator is ready. The scene's container.
        internal static DiContainer StartTMExercise(TmExercise content, params (string file, string code)[] scripts)
        {
            string data = TestData.Copy();
            DiContainer project = StartTests.Boot(data);
            string store = Path.Combine(data, "StreamingAssets/TrainingManager");
            Environment.SetEnvironmentVariable("SOCRATES_STORE", store);
            Directory.CreateDirectory(Path.Combine(store, "Exercises"));
            Directory.CreateDirectory(Path.Combine(store, "TM/locutions"));
            Directory.CreateDirectory(Path.Combine(store, "TM/Scripts"));
            File.WriteAllText(Path.Combine(store, "Exercises/E1.xml"), "<ExerciseInfoResponse><ExerciseType>1</ExerciseType>" +
                "<ScheduledExercise>1</ScheduledExercise><TMFilePath>Parking.tm</TMFilePath><ExerciseConfig><Scenario>2</Scenario>" +
                "<VehicleType>RIGID_TRUCK</VehicleType></ExerciseConfig></ExerciseInfoResponse>");
            var template = new ExerciseTemplate("Parking", "Parking", "Park") { TrainingManagerExercise = content, Parameters = new[] { new Param("SESSION_TIME", new[] { "900" }) } };
            ExerciseTemplateDB.SaveExerciseTemplateFile(new ExerciseTemplateDB(new Dictionary<string, ExerciseTemplate> { { "Parking", template } }),
                Path.Combine(store, "TM/Parking.tm"));
            var locutions = new TMExerciseLocutions();
            locutions.AddLocution(new TMText { Alias = "loc_welcome", Text = "Bienvenido" });
            using (var file = File.Create(Path.Combine(store, "TM/locutions/Parking_es.loc")))
                new XmlSerializer(typeof(TMExerciseLocutions)).Serialize(file, locutions);
            foreach (var (file, code) in scripts) File.WriteAllText(Path.Combine(store, "TM/Scripts", file + ".ms"), code);

            var context = project.Resolve<IContextService>();
            var simulator = ScriptableObject.CreateInstance<SimulatorInfo>();
            (simulator.SerialNumber, simulator.HWID, simulator.IP) = ("SN1", "HW1", "127.0.0.1");
            context.CurrentSimulatorInfo = simulator;
            context.SetVariableValue("ExerciseID", "E1");
            var fsm = new GameObject("ExerciseInfo").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Info").AddAction<ExerciseInfoAction>(a =>
            {
                (a.eventSendToConfirmation, a.eventSendToConfiguration) = (FsmEvent.GetFsmEvent("Confirmation"), FsmEvent.GetFsmEvent("Configuration"));
                (a.eventError, a.eventDownloadTMError) = (FsmEvent.GetFsmEvent("Error"), FsmEvent.GetFsmEvent("DownloadError"));
                (a.IsTeachingPlan, a.ExerciseMultivalueResponse, a.storeInteropResultsIn) = (new FsmBool(), new FsmObject(), new FsmObject("Popup"));
            });
            fsm.gameObject.AddComponent<FsmInjector>();
            project.InjectGameObject(fsm.gameObject);
            Player.Run(2);
            UnityEngine.Object.Destroy(fsm.gameObject);

            project.Resolve<INetworkService>().StartNetwork();
            SceneManager.LoadScene(1, LoadSceneMode.Single);
            Player.Run(2);
            DiContainer scene = UnityEngine.Object.FindObjectsOfType<SceneContext>().Single().Container;
            for (int i = 0; i < 900 && !scene.Resolve<IOrchestrator>().OrchestratorReady; i++) Player.Run(1);
            return scene;
        }

        // Job 3: the handed-over exercise is built in the scene by the step manager: its spawn points registered and placed,
        // its trigger placed with its size, its goal declared, the trainee's route followed with its first instruction
        // spoken, its locutions localized.
        [Fact]
        public void ExerciseHandedOverByTheSchoolServerIsBuiltInTheScene()
        {
            var exercise = new TmExercise();
            exercise.SpawnPoints.Add(new TMSpawnPoint { Id = 0, Name = "Start", Position = new Vector3(0, 0, 10), InitialSpawnPoint = true, Enabled = true });
            exercise.SpawnPoints.Add(new TMSpawnPoint { Id = 1, Name = "Bay", Position = new Vector3(3, 0, 4), Enabled = true });
            exercise.Triggers.Add(new TMTrigger { Id = 0, Name = "Gate", Position = new Vector3(12, 0, 10), Size = new Vector3(4, 2, 1), Enabled = true });
            exercise.Assets.Add(new TMAsset { Id = 0, Name = "Cone", Guid = "tm-cone", Position = new Vector3(6, 0, 8), Enabled = true });
            exercise.AddGoal(new TMGoal("goal_park", 2));
            var lane = new TSLaneInfo { points = new[] { 0, 10, 20 }.Select(z => new TSPoints { point = new Vector3(0, 0, z) }).ToArray() };
            exercise.Routes.userVehicle.Add(lane, 0, 0, 2);
            var spoken = new List<string>();
            Crosstales.RTVoice.Model.Event.SpeakCompleteEvent listen = w => spoken.Add(w.Text);
            Crosstales.RTVoice.Speaker.OnSpeakComplete += listen;

            DiContainer scene = StartTMExercise(exercise);
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= listen;
            var tm = (TrainingManagerSceneService)scene.Resolve<ITrainingManagerSceneService>();

            Assert.True(scene.Resolve<IOrchestrator>().OrchestratorReady);
            var spawnPoints = UnityEngine.Object.FindObjectsOfType<SmartSpawnPoint>();
            Assert.Equal(new[] { "Bay", "Start" }, spawnPoints.Select(s => s.name).OrderBy(n => n));
            Assert.Equal(new Vector3(3, 0, 4), spawnPoints.Single(s => s.name == "Bay").transform.position);
            Assert.Equal(new Vector3(0, 0, 10), scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Transform.position);
            Assert.Equal(new Vector3(4, 2, 1), GameObject.Find("Gate").GetComponent<BoxCollider>().size);
            Assert.Equal(new Vector3(6, 0, 8), UnityEngine.Object.FindObjectOfType<SmartAsset>().transform.position);
            Assert.Equal(2, tm.GetObjective(new TMGoal("goal_park", 2)).GoalValue);
            Assert.NotNull(tm.GetStep<RouteTMStep>());
            Assert.Contains("Sigue recto", spoken);
            Assert.Equal("Bienvenido", scene.Resolve<ILocalizationService>().Get("loc_welcome"));
        }

        // Job 3: the trainee standing near the end of the route is told so once, not again on every frame.
        [Fact]
        public void TheRouteEndIsSpokenOnce()
        {
            var exercise = new TmExercise();
            exercise.SpawnPoints.Add(new TMSpawnPoint { Id = 0, Name = "Start", Position = new Vector3(0, 0, 10), InitialSpawnPoint = true, Enabled = true });
            var lane = new TSLaneInfo { points = new[] { 15, 25, 35 }.Select(z => new TSPoints { point = new Vector3(0, 0, z) }).ToArray() };
            exercise.Routes.userVehicle.Add(lane, 0, 0, 2);
            DiContainer scene = StartTMExercise(exercise);
            var spoken = new List<string>();
            Crosstales.RTVoice.Model.Event.SpeakCompleteEvent listen = w => spoken.Add(w.Text);
            Crosstales.RTVoice.Speaker.OnSpeakComplete += listen;

            Player.Run(30);
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= listen;

            Assert.True(spoken.Count <= 1, spoken.Count + " instructions spoken");
        }
    }
}
