using System;
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using Zenject;

// The project's IMotorcycleLean: the public surface of MotorcycleLeanWorkarround, which implements it.
namespace VehicleDynamics
{
    public interface IMotorcycleLean
    {
        float LeanBasedOnSeatSensors { get; set; }
        float LeanBasedOnInclinometer { get; set; }
        float LeanInput { get; set; }
        float BankAngle { get; }
        float SpeedNorm { get; }
        float MaxSpeed { get; set; }
        float SteerInput { set; }
        void SetVehicle(Vehicle vehicle);
        void SetVehiclePhysics(VehicleBase v);
    }
}
