using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

// The project's IWheelLoaderWrapperBase: the public surface of WheelLoaderWrapperBase, which implements it.
namespace VehicleDynamics
{
    public interface IWheelLoaderWrapperBase
    {
        float LiftInput { get; }
        float TiltInput { get; }
        Quaternion LiftLocalRotation { get; }
        Quaternion TiltLocalRotation { get; }
        void SetLiftInput(float input);
        void SetTiltInput(float input);
        float LiftPosition { get; }
        float TiltPosition { get; }
    }
}
