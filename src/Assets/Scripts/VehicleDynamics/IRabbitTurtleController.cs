using System;
using UnityEngine;
using UnityEngine.Assertions;
using VehiclePhysics;
using VehiclePhysics.Specialized;

// The project's IRabbitTurtleController: the public surface of RabbitTurtleController, which implements it.
namespace VehicleDynamics
{
    public interface IRabbitTurtleController
    {
        event Action OnModeChanged;
        bool IsTurtle { get; }
        bool IsRabbit { get; }
        void SetVehiclePhysics(VehicleBase vehiclebase);
        void SetRabbitMode();
        void SetTurtleMode();
        void ToggleMode();
    }
}
