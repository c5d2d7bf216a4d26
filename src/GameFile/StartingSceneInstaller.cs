/*
 * Zenject installer for the starting scene that logs, then binds the scenery service as one shared
 * instance.
 */
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using Zenject;
using UnityEngine;

public class StartingSceneInstaller : JALTALORMonoInstaller
{
    public override void InstallBindings()
    {
        logger.Log("StartingSceneInstaller", "Installing StartingSceneInstaller");
        // BindAllInterfaces resolves this single instance under each interface it implements,
        // instantiated from the "SceneryService" prefab in a Resources folder.
        Container.BindAllInterfaces<GlobalSceneryService>().To<GlobalSceneryService>().FromPrefabResource("SceneryService").AsSingle();
    }
}
