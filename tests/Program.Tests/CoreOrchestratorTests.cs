using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using UnityEngine;
using Xunit;
using Zenject;

namespace Program.Tests
{
    // Loading an exercise scene and its scene services, then tearing them down: OrchestratorHelper calls
    // IOrchestrator.Init() on OrchestratorFromList, which runs the bound plugins in the mode's plugin order
    // (OrchestratorPluginsConfigurations) and disposes them in reverse when the exercise is finalized.
    public class CoreOrchestratorTests
    {
        public abstract class FakePlugin : IOrchestratorPlugin
        {
            public List<string> Steps;
            public string Fails;
            public event OrchestratorPluginEvent OnPluginInitialized;
            public event OrchestratorPluginEvent OnPluginDisposed;
            public event OrchestratorPluginErrorEvent OnPluginError;

            public void Initialize(IHUDMessage progressMessage)
            {
                Steps.Add("init " + GetType().Name);
                if (Fails != null) OnPluginError(51, 2, Fails);
                else OnPluginInitialized(this);
            }

            public void Dispose()
            {
                Steps.Add("dispose " + GetType().Name);
                OnPluginDisposed(this);
            }
        }

        public class ExerciseConfig : FakePlugin, IExerciseConfigurationPlugin
        {
            public IExerciseConfiguration ExerciseConfiguration => null;
            public Dictionary<string, string> ExerciseParams => null;
        }

        public class ScenesLoader : FakePlugin, IScenesLoaderPlugin { }
        public class SceneInject : FakePlugin, ISceneInjectPlugin { }

        public class ServicesLoader : FakePlugin, IServicesLoaderPlugin
        {
            public void FinalizeInScene() => Steps.Add("finalize scene services");
            public void FinalizeInExercixe() => Steps.Add("finalize exercise services");
        }

        public class SceneSubscriber : IInitializeInScene, IFinalizeInScene
        {
            public List<string> Steps;
            public void InitializeInScene() => Steps.Add("subscriber initialized");
            public void FinalizeInScene() => Steps.Add("subscriber finalized");
        }

        private readonly List<string> steps = new List<string>();
        private readonly ErrorsRaised errors = new ErrorsRaised();
        private readonly IGUIService gui = Fake.Of<IGUIService>();
        private readonly INetworkService net = Fake.Of<INetworkService>();

        // The orchestrator as SimulationSceneInstaller gives it: the plugin list of the mode and the bound plugins.
        private OrchestratorFromList Orchestrator(List<Type> pluginOrder, params FakePlugin[] plugins)
        {
            var container = new DiContainer();
            container.BindInstance(pluginOrder).WithId("pluginConfiguration").WhenInjectedInto<OrchestratorFromList>();
            foreach (var plugin in plugins)
            {
                plugin.Steps = steps;
                container.BindInstance<IOrchestratorPlugin>(plugin);
                if (plugin is IServicesLoaderPlugin loader) container.BindInstance(loader);
            }
            container.BindInstance(gui);
            container.BindInstance(net);
            container.BindInstance<IErrorHandler>(errors);
            return container.InstantiateComponent<OrchestratorFromList>(new GameObject("Orchestrator"));
        }

        [Fact]
        public void PluginsRunInTheModesOrderThenDisposeInReverse()
        {
            var orchestrator = Orchestrator(OrchestratorPluginsConfigurations.ReplayConfiguration,
                new ServicesLoader(), new SceneInject(), new ExerciseConfig(), new ScenesLoader());
            orchestrator.SubscribeInitializeInScene(new SceneSubscriber { Steps = steps });
            orchestrator.SubscribeFinalizeInScene(new SceneSubscriber { Steps = steps });
            var loaded = 0;
            orchestrator.OnLoadComplete += () => loaded++;

            orchestrator.Init();
            Assert.True(orchestrator.OrchestratorReady);
            Assert.Equal(1, loaded);
            var finalized = false;
            orchestrator.InvokeFinalizeInScene(() => finalized = true);

            Assert.Equal(new[]
            {
                "init ExerciseConfig", "init ScenesLoader", "init SceneInject", "init ServicesLoader",
                "subscriber initialized",
                "subscriber finalized", "finalize scene services",
                "dispose ServicesLoader", "dispose SceneInject", "dispose ScenesLoader", "dispose ExerciseConfig",
            }, steps);
            Assert.True(finalized);
            Assert.Contains(Fake.Of(net).Calls, call => call.Name == "set_Connection" && call.Args[0] == null);
            Assert.Empty(errors.Errors);
        }

        [Fact]
        public void AMissingOrFailingPluginRaisesItsErrorShowsItAndStopsTheLoad()
        {
            var failed = new List<string>();
            var missing = Orchestrator(OrchestratorPluginsConfigurations.ReplayConfiguration,
                new ExerciseConfig(), new SceneInject(), new ServicesLoader());
            missing.OnLoadFailed += (group, code, reason) => failed.Add(reason);
            var failing = Orchestrator(OrchestratorPluginsConfigurations.ReplayConfiguration,
                new ExerciseConfig(), new ScenesLoader { Fails = "scenery bundle missing" }, new SceneInject(), new ServicesLoader());
            failing.OnLoadFailed += (group, code, reason) => failed.Add(reason);

            missing.Init();
            failing.Init();

            Assert.Equal(new[] { "init ExerciseConfig", "init ExerciseConfig", "init ScenesLoader" }, steps);
            Assert.Equal(new[]
            {
                ((int)OrchestratorGroupError.Plugin, (int)OrchestratorError.PluginNotFound, "Plugin [" + typeof(IScenesLoaderPlugin) + "] not found"),
                (51, 2, "scenery bundle missing"),
            }, errors.Errors);
            Assert.Equal(new[] { errors.Errors[0].Item3, "scenery bundle missing" }, failed);
            Assert.Equal(2, Fake.Of(gui).Calls.FindAll(call => call.Name == "ShowMessage").Count);
            Assert.False(missing.OrchestratorReady || failing.OrchestratorReady);
        }

        public interface ISceneryA : ISceneService { }
        public interface IVehiclesB : ISceneService { }
        public interface ITrafficC : ISceneService { }

        public abstract class FakeSceneService : ISceneService
        {
            public List<string> Steps;
            public string ServiceName => GetType().Name;
            public bool IsServiceReady => true;
            public event ServiceReady OnServiceReady;
            public event ServiceInitializationFailed OnServiceFailed;

            public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
            {
                Steps.Add("init " + ServiceName);
                OnServiceReady(this);
            }

            public void OnExerciseEndInScene() => Steps.Add("end " + ServiceName);
            public void FinalizeInScene() => Steps.Add("finalize " + ServiceName);
        }

        public class Scenery : FakeSceneService, ISceneryA { }
        public class Vehicles : FakeSceneService, IVehiclesB { }

        // ServicesLoaderPlugin (the services step) as SimulationSceneInstaller gives it: the scene list, the bound
        // scene services and the coroutine service that paces them (Configuration_Load_Delay between services).
        private ServicesLoaderPlugin SceneServicesStep(List<Type> order, params FakeSceneService[] services)
        {
            var container = new DiContainer();
            container.BindInstance(order).WithId("initializationOrder").WhenInjectedInto<ServicesLoaderPlugin>();
            foreach (var service in services)
            {
                service.Steps = steps;
                container.BindInstance<ISceneService>(service);
            }
            container.BindInstance<IExerciseConfigurationPlugin>(new ExerciseConfig());
            container.BindInstance<ICoroutineService>(new GameObject("Coroutines").AddComponent<CoroutineService>());
            container.BindInstance(Fake.Of<TellaDor.Configuration.IConfiguration>());
            container.BindInstance(gui);
            container.Bind<ServicesLoaderPlugin>().AsSingle();
            return container.Resolve<ServicesLoaderPlugin>();
        }

        [Fact]
        public void SceneServicesStartInTheSceneListOrderAndFinalizeInReverse()
        {
            var loader = SceneServicesStep(new List<Type> { typeof(ISceneryA), typeof(IVehiclesB) }, new Vehicles(), new Scenery());
            var initialized = 0;
            loader.OnPluginInitialized += plugin => initialized++;

            loader.Initialize(new InterludeMessageData(""));
            UnityEngine.StandIn.Player.Run(5);
            loader.FinalizeInExercixe();
            loader.FinalizeInScene();

            Assert.Equal(1, initialized);
            Assert.Equal(new[] { "init Scenery", "init Vehicles", "end Vehicles", "end Scenery", "finalize Vehicles", "finalize Scenery" }, steps);
        }

        [Fact]
        public void ASceneServiceThatNothingBindsFailsTheServicesStep()
        {
            var loader = SceneServicesStep(new List<Type> { typeof(ISceneryA), typeof(ITrafficC), typeof(IVehiclesB) }, new Vehicles(), new Scenery());
            var failures = new List<string>();
            loader.OnPluginError += (group, code, reason) => failures.Add(reason);

            loader.Initialize(new InterludeMessageData(""));
            UnityEngine.StandIn.Player.Run(5);

            Assert.Equal(new[] { "init Scenery" }, steps);
            Assert.Equal(new[] { "Service [" + typeof(ITrafficC) + "] not found" }, failures);
        }

        // The exercise configuration step of the Simulation mode takes the exercise chosen in the menus from the
        // ContextService, validates its parameters, and fails when no exercise was chosen.
        [Fact]
        public void ExerciseConfigurationStepTakesTheChosenExerciseOrFailsWithoutOne()
        {
            var failures = new List<(int, int, string)>();
            var plugins = new List<SimExerciseConfigurationPlugin>();
            foreach (var chosen in new[] { new TellaDor.ExerciseConfiguration(new ExerciseTemplate("Parking", "Park", "")), null })
            {
                var context = new ContextService(new BaseStudent(), null) { CurrentExerciseConfiguration = chosen };
                context.OriginalExerciseParameteres["VEHICLE_TYPE"] = "BUS";
                var container = new DiContainer();
                container.BindInstance<IContextService>(context);
                container.BindInstance(Fake.Of<TellaDor.Configuration.IConfiguration>());
                container.BindInstance(Fake.Of<ICoroutineService>());
                container.BindInstance(gui);
                container.Bind<SimExerciseConfigurationPlugin>().AsSingle();
                var plugin = container.Resolve<SimExerciseConfigurationPlugin>();
                plugin.OnPluginInitialized += p => steps.Add("initialized");
                plugin.OnPluginError += (group, code, reason) => failures.Add((group, code, reason));
                plugin.Initialize(new InterludeMessageData(""));
                Assert.True(context.ExerciseParametersAreValid());
                plugins.Add(plugin);
            }

            Assert.Equal(new[] { "initialized" }, steps);
            Assert.Equal("Parking", plugins[0].ExerciseConfiguration.Id);
            Assert.Equal("BUS", plugins[0].ExerciseParams["VEHICLE_TYPE"]);
            Assert.Equal(new[] { ((int)ErrorGUIType.ORCHESTATOR_RETRY, (int)ErrorSubType.CONFIGURATION_FILE_CORRUPTED, "Configuration is Null") }, failures);
        }
    }
}
