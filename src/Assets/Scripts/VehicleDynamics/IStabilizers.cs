using UnityEngine;
using VehiclePhysics.Specialized;

// The project's IStabilizers: the public surface of Stabilizers, which implements it.
namespace VehicleDynamics
{
    public interface IStabilizers
    {
        float LefttInput { get; }
        float RightInput { get; }
        void SetLeftInput(float input);
        void SetRightInput(float input);
        float LeftPositionRatio { get; }
        float RightPositionRatio { get; }
        Vector3 LeftPosition { get; }
        Vector3 RightPosition { get; }
        bool IsMoving();
    }
}
