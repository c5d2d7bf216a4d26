/*
 * Binds the vegetation service from one prefab to both its own interface and the general
 * scene-service interface, each as a single Zenject binding.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class VegetationInstaller : SMKMonoInstaller
{
    [SerializeField]
    private GameObject _vegetationServicePrefab;

    public override void InstallBindings()
    {
        Container.Bind<IVegetationService>().To<VegetationService>().FromPrefab(_vegetationServicePrefab).AsSingle();
        Container.Bind<ISceneService>().To<VegetationService>().FromPrefab(_vegetationServicePrefab).AsSingle();
    }
}
