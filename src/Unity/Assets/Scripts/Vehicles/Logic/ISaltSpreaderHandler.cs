using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

// The project's ISaltSpreaderHandler: the public surface of SaltSpreaderHandler, which implements it.
namespace VehicleDynamics
{
    public interface ISaltSpreaderHandler
    {
        void Init(ISnowPlow snowPlow);
        void InitializeInScene();
        void SubscribeToFlow(IOrchestrator orchestrator);
        void FinalizeInScene();
    }
}
