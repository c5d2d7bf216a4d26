using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

// The project's IRipper: the public surface of Ripper, which implements it.
namespace VehicleDynamics
{
    public interface IRipper : IWheelLoaderWrapperBase
    {
    }
}
