/*
 * Zenject installer for the environment layer. It binds the scenery service and scenes data, then
 * either the full environment service or its debug variant, then the physics ground services and
 * the traffic services. The full or debug choice comes from the serialized settings. A configured
 * value can override it when the exercise's SCENARIO parameter matches a scenario entry that
 * defines a debug environment. The full path registers the bridge managers and weather modifier
 * managers, each visible only to IEnvironmentService, picks a desktop or VR EnviroSky prefab, and
 * finally binds the settings instance itself.
 */
using System.Linq;
using EdyCommonTools;
using TellaDor.Configuration;
using TellaDor.IOSystem.Service;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.Modules;
using TellaDor.Services.VR;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentInstaller : SMKMonoInstaller
    {
        /// <summary>
        /// InstallService and InstallEnvironmentService read these injected services while binding.
        /// </summary>
        [Inject]
        IGlobalVRService _globalVrService;

        [Inject]
        IConfiguration _configuration;
        
        [Inject]
        IContextService _contextService;

        /// <summary>
        /// Filled from the inspector. InstallService may overwrite environmentType, and
        /// InstallEnvironmentService overwrites hasDeformableSurface before binding this object.
        /// </summary>
        public Settings environmentSettings = new Settings();
        
        GameObject ManagerPrefab => environmentSettings.environmentService;
        GameObject DebugManagerPrefab => environmentSettings.debugEnvironmentService;

        public override void InstallBindings()
        {
            InstallScenery();
            InstallService();
            InstallPhysicEnvironment();
            InstallTraffic();
        }

        void InstallScenery()
        {
            Container.BindAllInterfaces<TellaDor.Services.SceneryService.SceneryService>().To<TellaDor.Services.SceneryService.SceneryService>().AsSingle();
            Container.BindInstance(environmentSettings.scenesData);
        }

        void InstallService()
        {
            // The scenario id from the exercise parameters is matched against the configured
            // values of the SCENARIO parameter, and First throws if none matches. When the match
            // has a DebugEnvironment, "0" selects the full service and any other text selects the
            // debug one. Without one, the inspector choice stands.
            if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out var scene))
            {
                var param = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO");
                var value = param.Values.First(x => x.Value.Equals(scene));
                if(ObjectUtil.IsNotNull(value.DebugEnvironment))
                    environmentSettings.environmentType = value.DebugEnvironment.Equals("0") 
                        ? Settings.EnvironmentType.Unity 
                        : Settings.EnvironmentType.DebugUnity;
            }
            // Exactly one of the two environment paths runs, based on the type possibly just
            // overridden above.
            switch (environmentSettings.environmentType)
            {
                case Settings.EnvironmentType.Unity:
                    InstallEnvironmentService();
                    break;
                case Settings.EnvironmentType.DebugUnity:
                    InstallDebugEnvironmentService();
                    break;
            }
        }

        void InstallEnvironmentService()
        {
            // The prefab provides one EnvironmentService instance, shared by every interface it
            // implements.
            Container.BindAllInterfaces<EnvironmentService>().To<EnvironmentService>().FromPrefab(ManagerPrefab).AsSingle();
            Container.Bind<IEnvironmentComponents>().To<EnvironmentComponents>().AsSingle();
            // Several bindings of the same contract, limited to injection into
            // IEnvironmentService, are hidden from every other consumer and resolve together as a
            // collection.
            Container.Bind<IEnvironmentBridgeManager>().To<EnvironmentManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IEnvironmentBridgeManager>().To<EnviroSkyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            
            // The VR check picks which EnviroSky prefab is instantiated, and only EnviroSkyManager
            // receives it.
            if(!_globalVrService.IsVR())
                Container.Bind<EnviroSky>().FromPrefab(environmentSettings._enviroSky).AsSingle().WhenInjectedInto<EnviroSkyManager>();
            else
                Container.Bind<EnviroSky>().FromPrefab(environmentSettings._enviroSkyVR).AsSingle().WhenInjectedInto<EnviroSkyManager>();
                
            Container.Bind<IEnvironmentBridgeManager>().To<PostProcessingManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            // ShadowManager is registered once for the service's bridge collection and once more
            // for direct IShadowManager consumers.
            Container.Bind<IEnvironmentBridgeManager>().To<TellaDor.Services.EnvironmentService.Shadow.ShadowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IShadowManager>().To<TellaDor.Services.EnvironmentService.Shadow.ShadowManager>().AsSingle();

            // The modifier managers use the same conditional collection pattern as the bridges
            // above.
            BindManagers();

            // Copied from the product model, so consumers of the bound settings see the product's
            // value rather than the inspector's.
            environmentSettings.hasDeformableSurface = Configuration.ProductModel.HasDeformableSurface;

            // The settings are bound only on this full path; the debug path does not bind them.
            Container.BindInstance(environmentSettings);
        }

        private void BindManagers()
        {
            // Each weather, road surface or daytime manager is a separate IModifiersManager
            // binding, and IEnvironmentService receives all of them.
            Container.Bind<IModifiersManager>().To<SunnyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<CloudyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<AquaplaningManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<DegradedAsphaltManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<FogManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<HailManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<IcyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<OilManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<RainyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<SnowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<WindManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<DaytimeManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
            Container.Bind<IModifiersManager>().To<IcyAdherenceManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
        }

        void InstallDebugEnvironmentService()
        {
            // The debug path binds only the service and its components, with no bridge or modifier
            // managers.
            Container.BindAllInterfaces<DebugEnvironmentService>().To<DebugEnvironmentService>().FromPrefab(DebugManagerPrefab).AsSingle();
            Container.Bind<IEnvironmentComponents>().To<DebugEnvironmentComponents>().AsSingle();
        }
        
        void InstallPhysicEnvironment()
        {
            // Physics and traffic are installed in both the full and the debug mode.
            logger.Log("Installing PhysicEnvironmentService");
            Container.BindAllInterfaces<PhysicEnvironmentService>().To<PhysicEnvironmentService>()
                .FromPrefab(environmentSettings.physicEnvironmentServicePrefab)
                .AsSingle();

            // Each Create call on the factory instantiates the ground manager prefab, and only
            // PhysicEnvironmentService can receive the factory.
            Container.BindFactory<ExtendedGroundMaterialManager, PhysicEnvironmentService.GroundFactory>()
                .FromPrefab(environmentSettings.extendedGroundManagerPrefab.gameObject)
                .WhenInjectedInto<PhysicEnvironmentService>();
        }
        
        void InstallTraffic()
        {
            // The traffic services come from prefabs as single instances; the collider and
            // player-finder factories are visible only to TrafficService.
            Container.BindAllInterfaces<TrafficVehicleFactoryService>().To<TrafficVehicleFactoryService>()
                .FromPrefab(environmentSettings.trafficVehicleFactoryServicePrefab).AsSingle();
            Container.BindAllInterfaces<TrafficService>().To<TrafficService>()
                .FromPrefab(environmentSettings.trafficServicePrefab).AsSingle();
            Container.BindFactory<EncapsulateColliderUtility, TrafficService.ColliderFactory>()
                .FromPrefab(environmentSettings.encapsulateColliderPrefab).WhenInjectedInto<TrafficService>();
            Container.BindFactory<SMKTrafficPlayerFinder, TrafficService.PlayerFinderFactory>()
                .FromPrefab(environmentSettings.playerFinderPrefab).WhenInjectedInto<TrafficService>();
        }

        [System.Serializable]
        public class Settings
        {
            public enum EnvironmentType
            {
                Unity,
                DebugUnity
            }
            
            public GameObject _enviroSky;
            public GameObject _enviroSkyVR;
            public GameObject _envEvents;
            public GameObject _deformableSurface;
            public bool hasDeformableSurface;
            public EnvironmentType environmentType;
            /// <summary>
            /// Used as the prefab when environmentType is Unity; debugEnvironmentService below is
            /// used when it is DebugUnity.
            /// </summary>
            [Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
            public GameObject environmentService;
            
            [Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
            public GameObject debugEnvironmentService;
            
            public TellaDor.Services.SceneryService.ScenesData scenesData;
            public PhysicEnvironmentService physicEnvironmentServicePrefab;
            public ExtendedGroundMaterialManager extendedGroundManagerPrefab;

            public GameObject trafficServicePrefab;
            public GameObject trafficVehicleFactoryServicePrefab;
            public GameObject encapsulateColliderPrefab;
            public GameObject playerFinderPrefab;
        }
    }
}
