using TellaDor.Exceptions;
using UnityEngine;
using VehicleDynamics;
using Zenject;

using TellaDor.Services;
// The project's IMiniMapService: the public surface of MiniMapService, which implements it, plus ISceneService.
public interface IMiniMapService : ISceneService
{
    minimap.LogicMinimap MiniMap { get; }
    void EnableMiniMap(bool enabled);
    void SetMinimapConfig(TellaDor.HUD.IHComponentDescriptor descriptor);
}
