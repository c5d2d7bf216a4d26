using Perception.Sensor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

// The project's ICameraPerceptionController: the public surface of CameraPerceptionController, which implements it.
namespace Perception
{
    public interface ICameraPerceptionController
    {
        void Init();
        event Action<bool> OnCeilingChanged;
        bool IsRoofed { get; }
        bool IsCeilingSensorEnabled { get; set; }
    }
}
