using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

// The project's ISaltSpreaderHandler: the public surface of SaltSpreaderHandler, which implements it, plus ISceneService.
namespace VehicleDynamics
{
    public interface ISaltSpreaderHandler : ISceneService
    {
        void Init(ISnowPlow snowPlow);
        void SubscribeToFlow(IOrchestrator orchestrator);
    }
}
