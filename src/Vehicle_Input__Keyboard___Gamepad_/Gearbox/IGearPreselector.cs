using System;
using UnityEngine;
using VehiclePhysics;

// The project's IGearPreselector: the public surface of GearPreselector, which implements it.
namespace VehicleDynamics
{
    public interface IGearPreselector
    {
        int PreselectedGear { get; }
        bool HasPreselectedGear { get; }
        void SetBlocked(bool b);
        void SetPreselectedGearEnabled(bool isEnabled);
        void ResetPreseletedGear();
        void PreselectNeutral();
        void PreselectGear(int delta);
        int GetGear();
        bool IsGearboxShifting();
        void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase);
    }
}
