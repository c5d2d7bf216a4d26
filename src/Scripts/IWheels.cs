using UnityEngine;
using VehiclePhysics;

// The project's IWheels: the public surface of Wheels, which implements it.
namespace VehicleDynamics
{
    public interface IWheels
    {
        float GetWheelSleepVelocity();
        VehicleBase.WheelState[] WheelStates();
        VehicleBase.VehicleSleepCriteria GetSleepCriteria();
        void SetVehiclePhysics( VehicleBase vehiclebase );
        int GetWheelIndex( int axle, VehicleBase.WheelPos position = VehicleBase.WheelPos.Default );
        int GetNumAxis();
        void SetAdherence( int index, TireFriction adherence );
        TireFriction GetAdherence( int index );
        void ApplyBrakeTorqueToAllWheels( float brakeTorque );
    }
}
