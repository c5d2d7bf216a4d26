using UnityEngine;
using VehicleDynamics;

// The project's ICargo: the public surface of CargoManager, which implements it.
namespace VehicleDynamics
{
    public interface ICargo
    {
        Cargo.Type Type { get; }
        event System.Action OnLoadChanged;
        float Tare { get; }
        float WholeWeight { get; }
        float LoadWeight { get; }
        float LoadPercentage { get; }
        Cargo.LoadPosition LateralPosition { get; }
        Cargo.LoadPosition VerticalPosition { get; }
        Cargo.LoadPosition LongitudinalPosition { get; }
        Cargo.ViscosityMode Viscosity { get; }
        float Payload { get; }
        bool IsLoadChanging { get; }
        void SetVehiclePhysics(VehiclePhysics.VehicleBase v);
        void ApplySettings(ISerializedSettings s);
        void Reconfigure(Cargo.Settings s);
        void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal);
        void SetLoadPercentage(float percentage);
        void EmptySuddenly();
        void IncreaseLoadPercentage(float delta);
        void SetLateralPosition(Cargo.LoadPosition newPos);
        void SetViscosity(Cargo.ViscosityMode viscosity);
        void Reposition(Vector3 position, Quaternion rotation);
        void SetVerticalPosition(Cargo.LoadPosition newPos);
        void SetLongitudinalPosition(Cargo.LoadPosition newPos);
        bool IsFull();
        bool IsEmpty();
        float FillLevel();
    }
}
