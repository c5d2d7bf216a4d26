// The access ramp of a bus: extended or retracted on request, its pose read by the animation, its state by HUD, audio and bus.
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public interface IRampControl
    {
        event Action OnRetractingFailed;

        RampControl.State MainState { get; }
        bool IsMoving { get; }
        Vector3 LocalPosition { get; }
        Quaternion LocalRotation { get; }

        void Extend();
        void Retract();
        void ForceUnblock();
        void ResetInputControl();
    }
}
