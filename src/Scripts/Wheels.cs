/*
 * Forwards wheel queries, tire friction reads and writes, and brake torque to a physics
 * controller. Every member except SetVehiclePhysics dereferences that controller, so
 * SetVehiclePhysics must be called first.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class Wheels : IWheels, IComponent, IVehiclePhysicsReliant {
        private VehicleBase vehicle;

        public float GetWheelSleepVelocity()
        {
            return vehicle.wheelSleepVelocity;
        }

        public VehicleBase.WheelState[] WheelStates()
        {
            return vehicle.wheelState;
        }


        public VehicleBase.VehicleSleepCriteria GetSleepCriteria()
        {
            return vehicle.vehicleSleepCriteria;
        }

        public void SetVehiclePhysics( VehicleBase vehiclebase )
        {
            vehicle = vehiclebase;
        }

        public int GetWheelIndex( int axle, VehicleBase.WheelPos position = VehicleBase.WheelPos.Default )
        {
            return vehicle.GetWheelIndex( axle, position );
        }

        public int GetNumAxis()
        {            
            // A VPVehicleController reports its real axle array length; otherwise two wheels per
            // axle are assumed, so 6 wheels gives 3 and an odd count like 5 truncates to 2.
            return vehicle is VPVehicleController ? ((VPVehicleController)vehicle).axles.Length : 
                vehicle.wheelCount / 2;
        }

        public void SetAdherence( int index, TireFriction adherence )
        {
            vehicle.SetWheelTireFriction( index, adherence );
        }

        public TireFriction GetAdherence( int index )
        {
            return vehicle.GetWheelTireFriction( index );
        }

        public void ApplyBrakeTorqueToAllWheels( float brakeTorque )
        {
            // Uses GetAxleCount rather than GetNumAxis; for each axle, the same torque goes to the
            // Default and Right wheel indices, e.g. two axles means four AddWheelBrakeTorque
            // calls.
            int numAxis = vehicle.GetAxleCount();
            for (int i = 0; i < numAxis; i++)
            {
                int wheelIndex = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Default);
                int wheelIndex1 = vehicle.GetWheelIndex(i, VehicleBase.WheelPos.Right);
                vehicle.AddWheelBrakeTorque(wheelIndex, brakeTorque);
                vehicle.AddWheelBrakeTorque(wheelIndex1, brakeTorque);
            }            
        }
    }
}
