using Perception.Sensor;
using System;
using System.Collections.Generic;
using TellaDor.Services;
using Tutorial.Steps;
using UnityEngine;
using Zenject;

// The project's ITrafficPerceptionController: the public surface of TrafficPerceptionController, which implements it.
namespace Perception
{
    public interface ITrafficPerceptionController
    {
        event Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
        bool IsCeilingSensorEnabled { get; set; }
        void Init();
    }
}
