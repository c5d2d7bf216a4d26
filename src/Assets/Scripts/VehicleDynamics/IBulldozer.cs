using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

// The project's IBulldozer: the public surface of Bulldozer, which implements it.
namespace VehicleDynamics
{
    public interface IBulldozer
    {
        void SetVehiclePhysics(VehicleBase vehiclebase);
        bool IsContraRotating { get; set; }
        float IdleControlInput { get; }
        void SetIdleControlInput(float input);
        float DeceleratorControlInput { get; }
        void SetDeceleratorInput(float input);
    }
}
