using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

// The project's IMachineryBlade: the public surface of MachineryBlade, which implements it.
namespace VehicleDynamics
{
    public interface IMachineryBlade : IWheelLoaderWrapperBase
    {
        float BoomPosition { get; }
        float BucketPosition { get; }
    }
}
