using Core.CullingSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;

// The project's IRearviewService: the public surface of RearviewService, which implements it, plus ISceneService; ticked and disposed by Zenject.
namespace TellaDor.Services
{
    public interface IRearviewService : ISceneService, Zenject.ITickable, IDisposable
    {
        event Action<bool> OnRightSwitched;
        event Action<bool> OnLeftSwitched;
        List<RearviewDescriptor> Rearviews { get; set; }
        RearviewConfiguration RearviewsConfigurations { get; set; }
        void Tick();
        void Dispose();
        void AddRearview(RearviewDescriptor rearviewDescriptor);
        RearviewConfiguration GetConfigurations();
        void SwitchLeftRearviews(bool state);
        void SwitchRightRearviews(bool state);
        List<Camera> GetRearviewCameras();
    }
}
