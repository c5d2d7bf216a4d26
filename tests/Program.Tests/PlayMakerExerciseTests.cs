using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.Exceptions;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;
using static Program.Tests.CoreOrchestratorTests;

namespace Program.Tests
{
    // Exercise lifecycle: the exercise FSM loads the exercise through the scene orchestrator
    // (OrchestratorLoadExerciseAction), ends it (OnExerciseEnd) and closes it (OrchestratorFinalizeExerciseAction),
    // which first tells the instructor station (PI) and waits up to 5 s for its answer before disposing the scene.
    public class PlayMakerExerciseTests
    {
        private readonly List<string> steps = new List<string>();
        private readonly INetworkMessageService net = Fake.Of<INetworkMessageService>();
        private readonly DiContainer container = new DiContainer();

        private PlayMakerFSM ExerciseFsm()
        {
            container.BindInstance(OrchestratorPluginsConfigurations.ReplayConfiguration).WithId("pluginConfiguration").WhenInjectedInto<OrchestratorFromList>();
            foreach (FakePlugin plugin in new FakePlugin[] { new CoreOrchestratorTests.ExerciseConfig(), new ScenesLoader(), new SceneInject(), new ServicesLoader() })
            {
                plugin.Steps = steps;
                container.BindInstance<IOrchestratorPlugin>(plugin);
                if (plugin is IServicesLoaderPlugin loader) container.BindInstance(loader);
            }
            container.BindInstance(Fake.Of<IGUIService>());
            container.BindInstance(Fake.Of<INetworkService>());
            container.BindInstance<IErrorHandler>(new ErrorsRaised());
            container.BindInstance<IOrchestrator>(container.InstantiateComponent<OrchestratorFromList>(new GameObject("Orchestrator")));
            container.BindInstance(net);
            container.BindInstance<ISimulatorModes>(new SimulatorModes());
            container.BindInstance<IContextService>(new ContextService(new TellaDor.BaseStudent(), null));
            container.BindInstance(Fake.Of<TellaDor.Configuration.IConfiguration>());
            container.BindSignal<PILeavingNetSessionSignal>();
            container.BindSignal<PIClosedNetSessionSignal>();

            return ExerciseRunTests.ExerciseFsm(container, load =>
            {
                load.AddState("Load").AddAction<OrchestratorLoadExerciseAction>(a => a.StartExerciseEvent = FsmEvent.GetFsmEvent("StartExercise"));
                load.GetState("Load").AddTransition("StartExercise", "Drive");
            });
        }

        [Fact]
        public void ExerciseLoadsRunsEndsAndClosesAfterThePIDoesNotAnswer()
        {
            var fsm = ExerciseFsm();
            try
            {
                Player.Run(2);
                Assert.Equal("Drive", fsm.Fsm.ActiveStateName);
                Assert.Equal(4, steps.Count);

                fsm.SendEvent("End");
                Player.Run(2);
                Assert.Equal("Close", fsm.Fsm.ActiveStateName);
                Assert.Contains("finalize exercise services", steps);
                Assert.Contains(Fake.Of(net).Calls, call => call.Name == "ClientSendMessageToServer" && (NetMessageType)call.Args[0] == NetMessageType.CLOSING_PI);
                Player.Run(60 * 5 + 10);

                Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
                Assert.Equal("dispose ExerciseConfig", steps[^1]);
                Assert.Contains(Fake.Of(net).Calls, call => call.Name == "UnregisterRemainingMessages");
            }
            finally
            {
                Object.DestroyImmediate(fsm.gameObject);
            }
        }

        // When the PI answers it is leaving, closing waits for the PI to close instead of the 5 s timeout.
        [Fact]
        public void ClosingWaitsForAnAnsweringPIToCloseItsSession()
        {
            var fsm = ExerciseFsm();
            try
            {
                Player.Run(2);
                fsm.SendEvent("End");
                Player.Run(2);
                container.Resolve<PILeavingNetSessionSignal>().Fire();
                Player.Run(60 * 6);
                Assert.Equal("Close", fsm.Fsm.ActiveStateName);

                container.Resolve<PIClosedNetSessionSignal>().Fire();
                Player.Run(2);

                Assert.Equal("Menu", fsm.Fsm.ActiveStateName);
                Assert.Equal("dispose ExerciseConfig", steps[^1]);
            }
            finally
            {
                Object.DestroyImmediate(fsm.gameObject);
            }
        }
    }
}
