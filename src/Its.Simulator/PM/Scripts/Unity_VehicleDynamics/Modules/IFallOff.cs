using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.InputRouting;

// The project's IFallOff: the public surface of FallOffGenerator, which implements it.
namespace VehicleDynamics
{
    public interface IFallOff
    {
        bool IsFallOff { get; }
        event System.Action OnFallOff;
        event System.Action OnGetUp;
        void FallOff();
        void GetUp();
        void SetVehiclePhysics(VehicleBase v);
    }
}
