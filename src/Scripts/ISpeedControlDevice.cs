using System;
using UnityEngine;
using VehiclePhysics;

// The project's ISpeedControlDevice: the public surface of SpeedControlDevice, which implements it.
namespace VehicleDynamics
{
    public interface ISpeedControlDevice
    {
        SpeedControlDevice.Mode CurrentMode { get; }
        bool IsCruiseControlEnabled { get; }
        bool IsSpeedLimiterEnabled { get; }
        SpeedControlDevice.Status CurrentStatus { get; }
        bool IsPreselected { get; }
        bool IsActive { get; }
        float TargetSpeedInKmH { get; }
        float SpeedLimit { get; }
        float CruiseSpeed { get; }
        bool IsTriyingMoveFasterThanSpeedLimit { get; }
        event System.Action OnModeChanged;
        event System.Action OnStatusChanged;
        event System.Action OnTryingMoveFasterThanSpeedLimit;
        void SetVehiclePhysics( VehicleBase vehiclebase );
        void SetCruiseControlEnabled( bool e );
        void SetSpeedLimiterEnabled( bool e );
        void Preselect();
        void ActiveAndSetMemorizedSpeedAsSpeedLimit();
        void ActiveAndSetCurrentSpeedAsSpeedLimit();
        void ActiveAndSetMemorizedSpeedAsCruiseSpeed();
        void ActiveAndSetCurrentSpeedAsCruiseSpeed();
        void Deactive();
        void IncreaseSpeedLimit();
        void LongIncreaseSpeedLimit();
        void DecreaseSpeedLimit();
        void LongDecreaseSpeedLimit();
        void IncreaseCruiseSpeed();
        void ContinuousIncreaseCruiseSpeed();
        void DecreaseCruiseSpeed();
        void ContinuousDecreaseCruiseSpeed();
        void SetOtherSystemsInput( float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever );
    }
}
