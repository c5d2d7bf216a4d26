using System.Collections.Generic;
using TellaDor.Services.Audio.Managers;
using VehicleDynamics;
using Zenject;

// The project's ISceneAudioService: the public surface of SceneAudioService, which implements it, plus ISceneService.
namespace TellaDor.Services.Audio
{
    public interface ISceneAudioService : ISceneService
    {
        void RegisterManager(BaseAudioManager manager);
    }
}
