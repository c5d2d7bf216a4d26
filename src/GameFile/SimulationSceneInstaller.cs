/*
 * Installs the scene-level Zenject bindings: prefab-backed scene services, spawn signals,
 * networking, and the orchestrator with its plugins. SimMode checks choose both the orchestrator
 * plugin set and the ordered service list, which goes to ServicesLoaderPlugin under the id
 * "initializationOrder". The product model can replace that list per mode, and the inspector
 * Settings can filter it by name for debugging. Several services are bound twice, to their own
 * interface and to ISceneService, so they also appear among the ISceneService bindings.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.EventLog;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Infraction;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Replay;
using TellaDor.Services.SceneryService;
using TellaDor.Services.Telemetry;
using TellaDor.Services.TrainingManager;
using TellaDor.Services.VR;
using TellaDor.Signals;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class SimulationSceneInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Prefab for GameObjectCreationService; VehicleSpawnerService is constructed without a prefab.
    /// </summary>
    public GameObject spawnService;
    public GameObject spawnPointService;
    public GameObject eventHistoryLog;
    public GameObject recorderService;
    public GameObject replayService;
    public GameObject specialScreenService;
    public GameObject frameRateService;

    public Settings settings;

    /// <summary>
    /// Created in InstallBindings and bound both as itself and as IDisposable, so Zenject's
    /// disposal of IDisposable bindings reaches this same object.
    /// </summary>
    private ServiceHelper _serviceHelper;

    /// <summary>
    /// Shared by both TrainingManagerSceneService bindings so they name the same prefab resource.
    /// </summary>
    private const string TrainingRuntimePrefabName = "Prefabs/TrainingManagerRuntimeService";

    public override void InstallBindings()
    {
        logger.Log("Installing SimulationSceneInstaller");
        _serviceHelper = new ServiceHelper();
        Container.BindInstance(_serviceHelper).AsSingle();
        Container.BindInstance((IDisposable)_serviceHelper).AsSingle();

        // Loaded from the Resources prefab named SceneryService and bound under every interface
        // the class implements.
        Container.BindAllInterfaces<GlobalSceneryService>().To<GlobalSceneryService>().FromPrefabResource("SceneryService").AsSingle();

        InstallSceneSignals();
        InstallSceneGuiService();
        InstallSpawnPointService();
        InstallSpawnService();

        InstallHistoryLog();
        // Binds the plugins, the plugin configuration, the ordered service list and the
        // orchestrator itself.
        InstallOrchestrator();

        InstallReplay();
        InstallNetwork();
        InstallUdpListener();
        InstallSceneVrService();
        InstallListedSceneServices();
        InstallCullingService();
        InstallStateFullService();

        InstallTrainingManagerRuntimeService();

        InstallSpecialScreenService();
        InstallDriverLicenseService();
    }

    private void InstallSceneSignals()
    {
        Container.BindSignal<SpawnRequestedSignalByTransform>();
        Container.BindSignal<SpawnRequestedSignalByVectorQuaternion>();
    }

    private void InstallSceneGuiService()
    {
        Container.BindAllInterfaces<SceneGUIService>().To<SceneGUIService>().AsSingle();
    }

    private void InstallOrchestrator()
    {
        InstallPlugins();
        InstallOrchestratorConfiguration();

        // Bound by id and only for ServicesLoaderPlugin, so other consumers of List<Type> do not
        // receive this list.
        Container.BindInstance(GetServiceListToInitializeByOrder())
            .WithId("initializationOrder")
            .WhenInjectedInto<ServicesLoaderPlugin>();

        // The orchestrator comes from the "Orchestrator" resource prefab and receives the plugin
        // type list bound above as "pluginConfiguration".
        Container.BindAllInterfaces<OrchestratorFromList>().To<OrchestratorFromList>().FromPrefabResource("Orchestrator").AsSingle();
    }

    private void InstallOrchestratorConfiguration()
    {
        Container.BindInstance(GetOrchestratorPlugins())
            .WithId("pluginConfiguration")
            .WhenInjectedInto<OrchestratorFromList>();
    }

    /// <summary>
    /// Checks run in this order and the first true one wins. Instructor mode has no branch, so
    /// unless another check also holds it gets SimulationConfiguration.
    /// </summary>
    private List<Type> GetOrchestratorPlugins()
    {
        if(SimMode.IsTestSceneMode())            
        {
            return OrchestratorPluginsConfigurations.DebugConfiguration;
        }
        else if(SimMode.IsReplayMode())
        {
            return OrchestratorPluginsConfigurations.ReplayConfiguration;
        }
        else if(SimMode.IsTrainingManagerMode())
        {
            return OrchestratorPluginsConfigurations.TrainingManagerConfiguration;
        }
        else
        {
            return OrchestratorPluginsConfigurations.SimulationConfiguration;
        }
    }

    private void InstallPlugins()
    {
        // These are independent ifs, not else-if. If more than one mode holds,
        // IExerciseConfigurationPlugin and IOrchestratorPlugin get one extra binding per matching
        // mode.
        if(SimMode.IsInstructorMode())
        {
            // Each exercise-configuration plugin is bound to its own interface and to
            // IOrchestratorPlugin, so it appears in any collection of orchestrator plugins.
            Container.Bind<IExerciseConfigurationPlugin>().To<NetExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<NetExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsReplayMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<ReplayExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<ReplayExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsSimulationMode() || SimMode.IsTrainingManagerMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<SimExerciseConfigurationPlugin>().AsSingle();
        }

        if (SimMode.IsTestSceneMode())
        {
            Container.Bind<IExerciseConfigurationPlugin>().To<SceneExerciseConfigurationPlugin>().AsSingle();
            Container.Bind<IOrchestratorPlugin>().To<SceneExerciseConfigurationPlugin>().AsSingle();
        }

        // These plugins are bound in every mode. IOrchestratorPlugin gains one binding per plugin,
        // and ExerciseInstantiatorPlugin is reachable only through that contract.
        Container.Bind<IServicesLoaderPlugin>().To<ServicesLoaderPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<ServicesLoaderPlugin>().AsSingle();
        Container.Bind<IScenesLoaderPlugin>().To<ScenesLoaderPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<ScenesLoaderPlugin>().AsSingle();
        Container.Bind<ISceneInjectPlugin>().To<SceneInjectPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<SceneInjectPlugin>().AsSingle();
        Container.Bind<INetInitializeFirstStepPlugin>().To<NetInitializeFirstStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeFirstStepPlugin>().AsSingle();
        Container.Bind<INetInitializeSecondStepPlugin>().To<NetInitializeSecondStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeSecondStepPlugin>().AsSingle();
        Container.Bind<INetInitializeThirdStepPlugin>().To<NetInitializeThirdStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<NetInitializeThirdStepPlugin>().AsSingle();
        Container.Bind<IOrchestratorPlugin>().To<ExerciseInstantiatorPlugin>().AsSingle();
    }

    /// <summary>
    /// Picks the list by mode in the order replay, instructor, training manager, then the default
    /// scene list. A non-null list from the product model takes priority over the matching static
    /// list.
    /// </summary>
    private List<Type> GetServiceListToInitializeByOrder()
    {
        List<Type> ServiceListToInitializeByOrder;
        IProductModel productModel = Configuration.ProductModel;

        if (SimMode.IsReplayMode())
        {
            ServiceListToInitializeByOrder =
                productModel.ReplaySceneInitializationOrder ??
                ServicesInitializationList.ReplaySceneInitializationOrder;
        }
        else if (SimMode.IsInstructorMode())
        {
            ServiceListToInitializeByOrder =
                productModel.NetworkSceneInitializationOrder ??
                ServicesInitializationList.NetworkSceneInitializationOrder;
        }
        else if(SimMode.IsTrainingManagerMode())
        {
            ServiceListToInitializeByOrder =
                productModel.TrainingManagerInitializationOrder ??
                ServicesInitializationList.TrainingManagerInitializationOrder;
        }
        else
        {
            ServiceListToInitializeByOrder =
                productModel.SceneInitializationOrder ??
                ServicesInitializationList.SceneInitializationOrder;
        }

        List<Settings.ServiceEnableInfo> serviceEnabledList = settings.enabledServices;

        // With the debug filter off, the chosen list itself is returned, not a copy.
        if (!settings.useDebugList)
        {
            return ServiceListToInitializeByOrder;
        }

        // Builds a new list in the original order. A type is kept only if the first entry whose
        // lowercased name is contained in the type's lowercased name is enabled. Example: an
        // enabled entry "ICullingService" becomes "icullingservice", which matches type
        // ICullingService, so it stays. A type that matches no entry, or whose first matching
        // entry is disabled, is dropped even if a later matching entry is enabled.
        List<Type> enableListToInstaller = new List<Type>();
        foreach (Type serviceType in ServiceListToInitializeByOrder)
        {
            string serviceName = serviceType.Name.ToLower();
            // enabledServices and each entry's serviceName must be non-null.
            // HelpFillEnabledServices fills names only from the default scene list, so in replay,
            // instructor or training-manager runs, types such as ISceneReplayService or
            // IMiniMapService have no entry and are removed.
            Settings.ServiceEnableInfo serviceIsEnabled = serviceEnabledList.FirstOrDefault(serviceEnabled => serviceName.Contains(serviceEnabled.serviceName.ToLower()));
            if (serviceIsEnabled != null && serviceIsEnabled.enabled) enableListToInstaller.Add(serviceType);
        }

        return enableListToInstaller;
    }

    private void InstallHistoryLog()
    {
        // installHistoryLog defaults to true in Settings.
        if (!settings.installHistoryLog) return;

        // Bound as itself and, from the same prefab, as IDisposable, so the logger is also among
        // the IDisposable bindings.
        Container.Bind<EventHistoryLogger>().FromPrefab(eventHistoryLog).AsSingle();
        Container.Bind<IDisposable>().To<EventHistoryLogger>().FromPrefab(eventHistoryLog).AsSingle();
    }

    private void InstallSpawnService()
    {
        Container.BindAllInterfaces<GameObjectCreationService>().To<GameObjectCreationService>().FromPrefab(spawnService).AsSingle();
        Container.BindAllInterfaces<VehicleSpawnerService>().To<VehicleSpawnerService>().AsSingle();
    }

    private void InstallSpawnPointService()
    {
        Container.BindAllInterfaces<SpawnPointService>().To<SpawnPointService>().FromPrefab(spawnPointService).AsSingle();
    }
    

    private void InstallReplay()
    {
        // Replay runs get ReplaySceneService. Other runs get RecordService unless the product
        // model is PI, in which case neither is bound.
        if (SimMode.IsReplayMode())
            Container.BindAllInterfaces<ReplaySceneService>().To<ReplaySceneService>().FromPrefab(replayService).AsSingle();
        else if (!Configuration.ProductModel.IsPI)
            Container.BindAllInterfaces<RecordService>().To<RecordService>().FromPrefab(recorderService).AsSingle();
    }

    private void InstallNetwork()
    {
        // NonLazy makes Zenject create the session manager during installation even if nothing
        // injects it. The three net-session signals are declared with it.
        Container.Bind<NetworkSessionManager>().AsSingle().NonLazy();
        Container.BindSignal<SimClosingNetSessionSignal>();
        Container.BindSignal<PILeavingNetSessionSignal>();
        Container.BindSignal<PIClosedNetSessionSignal>();
    }

    void InstallUdpListener()
    {
        // NonLazy, so the listener is created during installation without needing a consumer.
        Container.Bind<UDPListener>().AsSingle().NonLazy();
    }

    private void InstallSceneVrService()
    {
        Container.Bind<ISceneVRService>().To<SceneVRService>().AsSingle();
        //this binding is temporal until Zenject is up to date
		Container.Bind<ISceneService>().To<SceneVRService>().AsSingle();
    }

    // Scene services that the initialization lists name and no other installer binds.
    private void InstallListedSceneServices()
    {
        Container.BindAllInterfaces<FrameRateService>().To<FrameRateService>().FromPrefab(frameRateService).AsSingle();
    }

    private void InstallCullingService()
    {
        // Both culling bindings are NonLazy, so they are created at install time.
        Container.Bind<ICullingService>().To<CullingService>().AsSingle().NonLazy();
        //this binding is temporal until Zenject is up to date
        Container.Bind<ISceneService>().To<CullingService>().AsSingle().NonLazy();
    }

    private void InstallStateFullService()
    {
        Container.Bind<IStatefulGOsService>().To<StatefulGOsService>().AsSingle();
        //this binding is temporal until Zenject is up to date
        Container.Bind<ISceneService>().To<StatefulGOsService>().AsSingle();
    }

    private void InstallTrainingManagerRuntimeService()
    {
        Container.Bind<ITrainingManagerSceneService>().To<TrainingManagerSceneService>().FromPrefabResource(TrainingRuntimePrefabName).AsSingle();

        //this binding is temporal until Zenject is up to date
        Container.Bind<ISceneService>().To<TrainingManagerSceneService>().FromPrefabResource(TrainingRuntimePrefabName).AsSingle();
    }

    private void InstallSpecialScreenService()
    {
        Container.Bind<ISpecialScreenService>().To<SpecialScreenService>().FromPrefab(specialScreenService).AsSingle();
        //this binding is temporal until Zenject is up to date
        Container.Bind<ISceneService>().To<SpecialScreenService>().FromPrefab(specialScreenService).AsSingle();
    }

    private void InstallDriverLicenseService()
    {
        Container.Bind<IDriverLicenseService>().To<DriverLicenseService>().AsSingle();
        //this binding is temporal until Zenject is up to date
        Container.Bind<ISceneService>().To<DriverLicenseService>().AsSingle();
    }

    /// <summary>
    /// ContextMenu adds this to the component's menu in the Unity editor inspector, for refilling
    /// the debug enable list.
    /// </summary>
    [ContextMenu("Fill All Enabled Services")]
    private void HelpFillEnabledServices()
    {
        settings.HelpFillEnabledServices();        
    }

    /// <summary>
    /// Inspector settings: the debug enable list, used only when useDebugList is true, and the
    /// history-log switch.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public bool useDebugList;
        public List<ServiceEnableInfo> enabledServices;

        [Serializable]
        public class ServiceEnableInfo
        {
            [DropdownSubtypesOf(typeof(ISceneService), true)]
            public string serviceName;
            public bool enabled;
        }

        /// <summary>
        /// Rebuilds the list with one enabled entry per type in SceneInitializationOrder, whatever
        /// the current mode. Each name is the text after the last dot of Type.ToString():
        /// "A.B.ICullingService" becomes "ICullingService". With no dot, LastIndexOf returns -1, so
        /// Substring(0) keeps the whole string.
        /// </summary>
        public void HelpFillEnabledServices()
        {
            if (enabledServices == null) enabledServices = new List<ServiceEnableInfo>();
            // Clearing discards every manual enable or disable choice already made in the
            // inspector.
            enabledServices.Clear();
            foreach (Type serviceType in ServicesInitializationList.SceneInitializationOrder)
            {
                var servicioInfo = new Settings.ServiceEnableInfo();
                string servicename = serviceType.ToString();
                servicename = servicename.Substring(servicename.LastIndexOf(".") + 1);
                servicioInfo.serviceName = servicename;
                servicioInfo.enabled = true;
                enabledServices.Add(servicioInfo);
            }
        }

        public bool installHistoryLog = true;

    }
}
