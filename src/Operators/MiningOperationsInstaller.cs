using UnityEngine;
using Zenject;
using TellaDor.Services;

// Binds the mining operations of a mining scene (the scene list names IMiningOperationsService): the service prefab
// holds MiningOperationsService and its dumper prefab. The test scene binds FakeMiningOperationService instead.
public class MiningOperationsInstaller : MonoInstaller
{
    public GameObject miningOperationsService;

    public override void InstallBindings()
    {
        Container.BindAllInterfaces<MiningOperationsService>().To<MiningOperationsService>().FromPrefab(miningOperationsService).AsSingle();
    }
}
