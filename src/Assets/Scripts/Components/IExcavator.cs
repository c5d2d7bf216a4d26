using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics.Specialized;

// The project's IExcavator: the public surface of Excavator, which implements it.
namespace VehicleDynamics
{
    public interface IExcavator
    {
        void SetVehicle(Vehicle vehicle);
        void SetSwingInput(float input);
        void SetBoomInput(float input);
        void SetStickInput(float input);
        void SetBucketInput(float input);
        void SetSideshiftInput(float input);
        float BoomPosition { get; }
        float StickPosition { get; }
        float BucketPosition { get; }
        float SideshiftPosition { get; }
        float SwingPosition { get; }
        Quaternion SwingLocalRotation { get; }
        Quaternion BoomLocalRotation { get; }
        Quaternion StickLocalRotation { get; }
        Quaternion BucketLocalRotation { get; }
        Quaternion SideshiftLocalRotation { get; }
        UnityEngine.Vector3 SideshiftLocalPosition { get; }
        UnityEngine.Vector3 SideshiftWorldPosition { get; }
        bool Enabled { get; set; }
    }
}
