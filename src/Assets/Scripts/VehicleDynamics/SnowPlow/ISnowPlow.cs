// The snow plow of a snow removal vehicle: lift, floating mode and the two blades, driven by input and read by infractions, animation and bus.
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public interface ISnowPlow
    {
        event Action OnChangeBladeMode;

        SnowPlowType Type { get; }
        IBlade LeftBlade { get; }
        IBlade RightBlade { get; }
        ISaltSpreader SaltSpreader { get; }
        Vector3 Position { get; }
        float Lift { get; }
        float LiftPercentage { get; }
        bool IsInFloatingMode { get; }
        float Force { get; }

        void EnableBladeControl(bool enabled);
        void SetLiftInput(float input);
        void SetTurnInput(float leftInput, float rightInput);
        void SetFloatingMode(bool isOn);
        void SetSnowHeight(float height);
        void SetHydraulicFailure(bool failed);
    }
}
