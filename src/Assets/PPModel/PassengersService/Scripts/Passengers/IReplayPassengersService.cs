using UnityEngine;

// The project's IReplayPassengersService: the public surface of ReplayPassengersService, which implements it, plus ISceneService.
namespace TellaDor.Services.Passengers
{
    public interface IReplayPassengersService : ISceneService
    {
    }
}
