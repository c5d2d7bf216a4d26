/*
 * Zenject installer that first logs, then binds the configuration parser, vehicle factory and
 * vehicle service as singles. Each of the three is also bound to ISceneService. The vehicle
 * service is built from the manager prefab held in the serialized Settings.
 */
using TellaDor.Log;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using VehicleFactory;
using TellaDor.Services;

public class VehicleInstaller : MonoInstaller
{
    public Settings vehicleSettings;
    private IExtendedLogger logger;

    private GameObject ManagerPrefab { get { return vehicleSettings.userVehicleManagerPrefab; } }

    public override void InstallBindings()
    {
        // The logger must be fetched before LogInstalling, which uses it.
        logger = LogManager.Instance.GetLogger();

        LogInstalling();
        
        InstallParser();
        InstallVehicleFactory();
        InstallVehicleService();
    }

    private void InstallParser()
    {
        Container.Bind<IVehicleConfigurationParserService>().To<VehicleConfigurationParserService>().AsSingle();
        // ISceneService gets three bindings in total, so consumers should inject it as a list
        // rather than as a single value.
        Container.Bind<ISceneService>().To<VehicleConfigurationParserService>().AsSingle();
    }

    private void InstallVehicleFactory()
    {
        Container.Bind<IVehicleFactoryService>().To<VehicleFactoryService>().AsSingle();
        Container.Bind<ISceneService>().To<VehicleFactoryService>().AsSingle();
    }

    private void InstallVehicleService()
    {
        // ManagerPrefab reads vehicleSettings, so Settings must be assigned a prefab that carries
        // a VehicleService.
        Container.Bind<IVehicleService>().To<VehicleService>().FromPrefab(ManagerPrefab).AsSingle();
        Container.Bind<ISceneService>().To<VehicleService>().FromPrefab(ManagerPrefab).AsSingle();
    }

    private void LogInstalling()
    {
        var title = "Installing User Vehicle";
        logger.Log(title);
    }
    #region Settings

    [System.Serializable]
    public class Settings
    {
        public GameObject userVehicleManagerPrefab;
    }

    #endregion

}
