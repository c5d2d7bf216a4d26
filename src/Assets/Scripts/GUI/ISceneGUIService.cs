using TellaDor;
using TellaDor.Services;
using Zenject;

// The project's ISceneGUIService: the public surface of SceneGUIService, which implements it, plus ISceneService.
public interface ISceneGUIService : ISceneService
{
    DiContainer Container { get; }
}
