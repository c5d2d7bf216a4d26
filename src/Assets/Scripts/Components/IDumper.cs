using UnityEngine;
using VehiclePhysics.Specialized;

// The project's IDumper: the public surface of Dumper, which implements it.
namespace VehicleDynamics
{
    public interface IDumper
    {
        void SetDumpInput(float input);
        Quaternion DumpLocalRotation { get; }
        float DumpPosition { get; }
    }
}
