using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

// The project's IMachineryBlade: the public surface of MachineryBlade, which implements it.
namespace VehicleDynamics
{
    public interface IMachineryBlade
    {
        float BoomPosition { get; }
        float BucketPosition { get; }
    }
}
