/*
 * Registers the application-wide services in the dependency container at startup. It first binds
 * one initialization order list, chosen by simulator mode, for GlobalOrchestratorFromList. It then
 * binds the error handling, fleet, fingerprint, interop, coroutine, context, audio, telemetry,
 * camera, VR, head tracking and vehicle database services as singletons, several of them built
 * from prefabs set in the inspector. The asset bundle loading stack is bound last.
 */
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Telemetry;
using TellaDor.Services.VR;
using UnityEngine;
using ResourceSystem.AssetBundleSystem;
using ResourceSystem.AssetBundleSystem.Tellador;

public class GlobalServicesInstaller : SMKMonoInstaller
{
    public GameObject inputSystem;
    /// <summary>
    /// These are prefabs assigned in the inspector; a prefab passed to FromPrefab below supplies
    /// the component for its binding.
    /// </summary>
    public GameObject coroutineService;
    public GameObject assetBundleService;
    public GameObject assetProjectService;

    public GameObject globalAudioService;
    public GameObject globalCameraService;
    public GameObject vehicleDatabaseService;

    /// <summary>
    /// Serialized choice of asset source; InstallAssetLoader resets it to Bundle before reading it.
    /// </summary>
    public LoadFromSource loadAssetsFrom = LoadFromSource.Bundle;

    public override void InstallBindings()
    {
        logger.Log("Global Services Installer", "Installing GlobalPriorityInstaller");

        //Binding initialization Global Services in the right order
        //If you make any changes please change the ServiceInitializationList order aswell
        if (SimMode.IsTrainingManagerMode())
        {
            Container.BindInstance(ServicesInitializationList.GlobalTrainingManagerInitializationOrder)
                .WithId("globalInitializationOrder")
                .WhenInjectedInto<GlobalOrchestratorFromList>();
        }
        else if (!SimMode.IsReplayMode() && !SimMode.IsTrainingManagerMode())
        {
            Container.BindInstance(ServicesInitializationList.GlobalInitializationOrder)
                .WithId("globalInitializationOrder")
                .WhenInjectedInto<GlobalOrchestratorFromList>();
        }
        else if (SimMode.IsReplayMode())
        {
            Container.BindInstance(ServicesInitializationList.GlobalReplayInitializationOrder)
                .WithId("globalInitializationOrder")
                .WhenInjectedInto<GlobalOrchestratorFromList>();
        }

        Container.Bind<ErrorResolver>().AsSingle();

        Container.Bind<IErrorHandler>().To<ErrorHandler>().AsSingle();

        // BindAllInterfaces registers the concrete type as a singleton under the interfaces it
        // implements.
        Container.BindAllInterfaces<SimFleetService>().To<SimFleetService>().AsSingle();
        Container.BindAllInterfaces<NitgenFingerprintService>().To<NitgenFingerprintService>().AsSingle();
        Container.BindAllInterfaces<LegacyProInteropService>().To<LegacyProInteropService>().AsSingle();
        Container.BindAllInterfaces<CoroutineService>().To<CoroutineService>().FromPrefab(coroutineService).AsSingle();
        Container.BindAllInterfaces<ContextService>().To<ContextService>().AsSingle();

        Container.BindAllInterfaces<GlobalAudioService>().To<GlobalAudioService>().FromPrefab(globalAudioService).AsSingle();
        // Telemetry, camera and VR are each registered under their own contract and also under
        // IGlobalService, so they can be reached through either one.
        Container.Bind<IGlobalTelemetryService>().To<GlobalTelemetryService>().AsSingle();
        Container.Bind<IGlobalService>().To<GlobalTelemetryService>().AsSingle();

        Container.Bind<IGlobalCameraService>().To<GlobalCameraService>().FromPrefab(globalCameraService).AsSingle();
        Container.Bind<IGlobalService>().To<GlobalCameraService>().FromPrefab(globalCameraService).AsSingle();

        Container.Bind<IGlobalVRService>().To<GlobalVRService>().AsSingle();
        Container.Bind<IGlobalService>().To<GlobalVRService>().AsSingle();
        // Head tracking always resolves to FakeHeadTrackingService, because no mode check applies
        // here.
        Container.Bind<IHeadTrackingService>().To<FakeHeadTrackingService>().AsSingle();

        Container.BindAllInterfaces<VehicleDatabaseService>().To<VehicleDatabaseService>().FromPrefab(vehicleDatabaseService).AsSingle();

        InstallAssetLoader();
    }

    private void InstallAssetLoader()
    {
        // This overrides whatever was set in the inspector, so the Bundle branch below always
        // runs.
        loadAssetsFrom = LoadFromSource.Bundle;

        if (loadAssetsFrom == LoadFromSource.Bundle)
        {
            // Every manager component except AssetBundleLoaderRaw comes from the same
            // assetBundleService prefab. The AndSelf bindings also let those components be
            // injected by their concrete type.
            Container.BindAllInterfaces<AssetBundleService>().To<AssetBundleService>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<AssetBundleLoaderRaw>().To<AssetBundleLoaderRaw>().AsSingle();
            Container.BindAllInterfacesAndSelf<ManifestManager>().To<ManifestManager>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<VariantManager>().To<VariantManager>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<LoadManager>().To<LoadManager>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<NetAssetBundleMap>().To<NetAssetBundleMap>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<AssetBundleManager>().To<AssetBundleManager>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<TelladorAssetBundleTranslator>().To<TelladorAssetBundleTranslator>().FromPrefab(assetBundleService).AsSingle();
            Container.BindAllInterfacesAndSelf<NetRegistryAssetsFromBundleFeeder>().To<NetRegistryAssetsFromBundleFeeder>().FromPrefab(assetBundleService).AsSingle();
        }
    }
}
