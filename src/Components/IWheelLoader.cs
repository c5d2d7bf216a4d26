using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

// The project's IWheelLoader: the public surface of WheelLoader, which implements it.
namespace VehicleDynamics
{
    public interface IWheelLoader
    {
        Quaternion BoomLocalRotation { get; }
        Quaternion BucketLocalRotation { get; }
        Quaternion SteeringLocalRotation { get; }
        void SetBoomInput(float input);
        void SetBucketInput(float input);
        float BoomPosition { get; }
        float BucketPosition { get; }
        bool ArmEnabled { get; set; }
        bool BucketEnabled { get; set; }
    }
}
