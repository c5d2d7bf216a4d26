using System;
using UnityEngine;
using VehiclePhysics;

// The project's IGearbox: the public surface of GearboxController, which implements it.
namespace VehicleDynamics
{
    public interface IGearbox
    {
        bool IsBlocked { get; }
        int ForwardGearCount { get; }
        int ReverseGearCount { get; }
        void SetBlocked(bool b);
        bool SetManualGear(int gear);
        void ShiftManualGear(int shift);
        void SetAutomaticMode(int mode);
        void ShiftAutomaticMode(int shift);
        bool IsManual();
        bool IsAutomatic();
        int Gear();
        bool IsShifting();
        VehiclePhysics.Gearbox.Type Type();
        VehiclePhysics.Gearbox.AutomaticGear GetAutomaticMode();
        void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase);
        void GetInternalObject();
    }
}
