using TellaDor.Exceptions;
using UnityEngine;
using VehicleDynamics;
using Zenject;

using TellaDor.Services;
// The project's IMiniMapService: what its users call on MiniMapService, which implements it, plus ISceneService.
public interface IMiniMapService : ISceneService
{
    void EnableMiniMap(bool enabled);
    void SetMinimapConfig(TellaDor.HUD.IHComponentDescriptor descriptor);
}
