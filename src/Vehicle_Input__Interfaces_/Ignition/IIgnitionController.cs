using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;

// The project's IIgnitionController: the public surface of IgnitionController, which implements it.
namespace VehicleDynamics
{
    public interface IIgnitionController
    {
        IgnitionState Status { get; }
        IgnitionState KeyStatus { get; }
        bool IsBlocked { get; }
        event KeyStatusChange OnKeyStatusChange;
        void SetBlocked(bool isBlocked);
        void SetKeyStatus(IgnitionState newStatus);
        int Status2DataBus(IgnitionState state);
        void SetVehicle(Vehicle v);
    }
}
