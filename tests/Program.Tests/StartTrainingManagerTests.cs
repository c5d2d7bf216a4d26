using System.IO;
using HutongGames.PlayMaker;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;
using TrainingManager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Program.Tests
{
    public class StartTrainingManagerTests
    {
        // The Training Manager editor from the start: a copy of the shipped data whose Application.xml names the TM product
        // (as `-Configuration_ProductModel TM` does on the command line). The TM global list runs to its end, the TM editor's
        // global service included; the scene orchestrator then finds no exercise in the context (the TM menu scene sets it).
        [Fact]
        public void BootInTrainingManagerModeInitializesTheTrainingManagerGlobalList()
        {
            string data = TestData.Copy();
            string application = Path.Combine(data, "configuration/Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace(
                "key=\"Configuration_ProductModel\" value=\"ObrirexCar\"", "key=\"Configuration_ProductModel\" value=\"TM\""));

            DiContainer project = StartTests.Boot(data);

            Assert.True(project.Resolve<ISimulatorModes>().IsTrainingManagerMode());
            Assert.True(project.Resolve<TrainingManagerEditorGlobalService>().IsServiceReady);
            Assert.True(project.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized);
            Directory.Delete(Path.GetFullPath(Path.Combine(data, "../..")), true);
        }

        // The TM product's "Load TM Exercise" (ParseExerciseAction) in a PlayMaker state: with an exercise saved in the
        // editor and put in the TrainingManager folder its menu makes, the state puts the product's template
        // TM_TestExercise in the context and fires its success event.
        [Fact]
        public void LoadTMExerciseStatePutsTheTestTemplateInTheContext()
        {
            DiContainer project = TrainingManagerEditorTests.BootTrainingManager();
            var menu = project.Resolve<TMDialogManager>().GetComponent<TMConfigMenu>();
            var tm = project.Resolve<TrainingManagerEditorGlobalService>();
            menu.CreateExerciseTemplate();
            menu.SaveExerciseTemplate();
            string saved = Path.Combine("TrainingManager", tm.Exercise.Id + ".tm");
            File.Copy(Path.Combine(tm.ExercisePath, tm.Exercise.Id + ".tm"), saved);
            PlayMakerFSM fsm = RunLoadState(project);

            Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
            var context = project.Resolve<IContextService>();
            Assert.Equal(("TM_TestExercise", "RIGID_TRUCK"), (context.CurrentExerciseConfiguration.Id, context.OriginalExerciseParameteres["VEHICLE_TYPE"]));
            Object.DestroyImmediate(fsm.gameObject);
            File.Delete(saved);
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }

        // The same state with no exercise saved in the TrainingManager folder (the file it looks for is not used): it still
        // puts TM_TestExercise in the context and fires its success event.
        [Fact]
        public void LoadTMExerciseStateWithNoSavedExerciseStillPutsTheTestTemplateInTheContext()
        {
            DiContainer project = TrainingManagerEditorTests.BootTrainingManager();
            PlayMakerFSM fsm = RunLoadState(project);

            Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
            Assert.Equal("TM_TestExercise", project.Resolve<IContextService>().CurrentExerciseConfiguration.Id);
            Object.DestroyImmediate(fsm.gameObject);
            Directory.Delete(Path.GetFullPath(Path.Combine(Application.dataPath, "../..")), true);
        }

        // A PlayMaker FSM whose "Load" state runs ParseExerciseAction and goes to "Menu" on its success event, run 2 frames.
        private static PlayMakerFSM RunLoadState(DiContainer project)
        {
            var fsm = new GameObject("TMFSM").AddComponent<PlayMakerFSM>();
            fsm.Fsm.AddState("Load").AddAction<ParseExerciseAction>(a => a.SuccessEvent = FsmEvent.GetFsmEvent("Loaded"));
            fsm.Fsm.GetState("Load").AddTransition("Loaded", "Menu");
            fsm.Fsm.AddState("Menu");
            fsm.gameObject.AddComponent<FsmInjector>();
            project.InjectGameObject(fsm.gameObject);
            Player.Run(2);
            return fsm;
        }
    }
}
