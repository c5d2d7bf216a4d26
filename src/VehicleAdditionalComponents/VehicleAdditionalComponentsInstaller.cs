/*
 * Registers the vehicle add-on services in the Zenject container when bindings are installed. Most
 * are instantiated from prefabs held in Settings, and the network physics manager uses its own
 * prefab field. Each binding is AsSingle. Services also bound as IInitializable have Initialize
 * called by Zenject once the container is built.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Audio;

public class VehicleAdditionalComponentsInstaller : MonoInstaller
{
    [System.Serializable]
    public class Settings
    {
        public GameObject lightController;
        public GameObject audioService;
        public GameObject wiperManager;
        public GameObject sceneAudio;
    }

    public Settings settings;

    public GameObject physicsManager;

    public override void InstallBindings()
    {
        InstallLights();
        InstallInteriorManager();
        InstallWiperManager();
        InstallNetPhysicsManager();
        InstallSceneAudio();
    }

    private void InstallSceneAudio()
    {
        Container.Bind<ISceneAudioService>().To<SceneAudioService>().FromPrefab(settings.sceneAudio).AsSingle();
        Container.Bind<ISceneService>().To<SceneAudioService>().FromPrefab(settings.sceneAudio).AsSingle();
        Container.BindIFactory<VehicleSounds, GameObject, bool>().FromFactory<VehicleSoundsFactory>();
    }

    private void InstallLights()
    {
        Container.Bind<IVehicleLightsController>().To<VehicleLightsController>().FromPrefab(settings.lightController).AsSingle();
        // The second binding registers the prefab-based controller as IInitializable, so Zenject
        // runs its Initialize step after injection.
        Container.Bind<IInitializable>().To<VehicleLightsController>().FromPrefab(settings.lightController).AsSingle();
    }

    private void InstallInteriorManager()
    {
        // No prefab is given, so the container constructs VehicleInteriorManager itself and
        // exposes it under every interface it implements.
        Container.BindAllInterfaces<VehicleInteriorManager>().To<VehicleInteriorManager>().AsSingle();
    }

    private void InstallWiperManager()
    {
        Container.BindAllInterfaces<VehicleWiperManager>().To<VehicleWiperManager>().FromPrefab(settings.wiperManager).AsSingle();
    }

    private void InstallNetPhysicsManager()
    {
        Container.Bind<NetworkPhysicsManager>().To<NetworkPhysicsManager>().FromPrefab(physicsManager).AsSingle();
        Container.Bind<IInitializable>().To<NetworkPhysicsManager>().FromPrefab(physicsManager).AsSingle();
    }
}
