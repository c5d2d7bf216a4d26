using UnityEngine;
using Zenject;

// The project's ISceneVRService: the public surface of SceneVRService, which implements it, plus ISceneService.
namespace TellaDor.Services.VR
{
    public interface ISceneVRService : ISceneService
    {
    }
}
