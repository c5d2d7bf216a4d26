using System;
using UnityEngine;
using VehiclePhysics;

// The project's IAids: the public surface of AidsController, which implements it.
namespace VehicleDynamics
{
    public interface IAids
    {
        bool IsAbsActive { get; }
        bool IsAbsEnabled { get; }
        bool IsEspEnabled { get; }
        bool IsAsrEnabled { get; }
        bool IsAbsEngaged { get; }
        void SetAbsActive(bool active);
        void SetAbsEnabled(bool enabled);
        bool ToggleAbs();
        bool IsDifferentialLockActive { get; }
        void SetDifferentialLockActive(bool activated);
        bool ToggleDifferentialLock();
        bool IsEspActive { get; }
        bool IsEspEngaged { get; }
        void SetEspActive(bool active);
        void SetEspEnabled(bool enabled);
        bool ToggleEsp();
        bool IsAsrActive { get; }
        bool IsAsrEngaged { get; }
        void SetAsrActive(bool active);
        void SetAsrEnabled(bool enabled);
        bool ToggleAsr();
    }
}
