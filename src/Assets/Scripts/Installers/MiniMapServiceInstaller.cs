/*
 * In instructor mode only, binds the minimap prefab's MiniMapService component as both the minimap
 * service and a scene service, each bound as a single instance.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;

public class MiniMapServiceInstaller : JALTALORMonoInstaller
{
    [SerializeField] GameObject _minimapService;

    public override void InstallBindings()
    {
        if (SimMode.IsInstructorMode())
        {
            Container.Bind<IMiniMapService>().To<MiniMapService>().FromPrefab(_minimapService).AsSingle();
            Container.Bind<ISceneService>().To<MiniMapService>().FromPrefab(_minimapService).AsSingle();
        }
    }
}
