using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Events;
using TellaDor.Log;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Zenject;

// The project's IPhysicEnvironmentService: the public surface of PhysicEnvironmentService, which implements it, plus ISceneService.
namespace TellaDor.Services
{
    public interface IPhysicEnvironmentService : ISceneService
    {
        PhysicMaterial[] PhysicMaterialsAvailable { get; }
        DragForceManager WindManager { get; }
        void SubscribeToFlow(IOrchestrator orchestrator);
        void SetWindDirection(PhysicEnvironmentService.WindDirection direction);
        string GetMenuKeyWindDirection(PhysicEnvironmentService.WindDirection direction);
        event Action<PhysicEnvironmentService.WindDirection> OnChangeWindDirection;
        PhysicEnvironmentService.WindDirection CurrentWindDirection { get; }
        float GetSnowHeight(Vector3 position);
    }
}
