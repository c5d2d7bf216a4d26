/*
 * Writes brake and handbrake ratios into the vehicle's input channel and lets any number of owners
 * hold the brakes fully applied. While any owner is registered through Block, driver brake input
 * is replaced by 1. It also keeps a retarder level that is only stored and stepped here, with no
 * bounds.
 */
using System.Collections.Generic;

namespace VehicleDynamics {
    public class VehicleBrakes : IVehicleBrakes, IVehiclePhysicsReliant {
        public void SetVehiclePhysics( VehiclePhysics.VehicleBase vehiclebase )
        {
            vehicle = vehiclebase;
            lockList = new HashSet<object>();
        }

        public void SetRetarderLevel( int value )
        {
            retarderLevel = value;
        }

        public void SetNextRetarderLevel()
        {
            retarderLevel++;
        }

        public void SetPreviousRetarderLevel()
        {
            retarderLevel--;
        }

        public bool IsBlocked {
            get {
                return lockList.Count > 0;
            }
        }

        /// <summary>
        /// Unblock does not rewrite the brake value, so full braking stays until the next call here
        /// after the last owner is removed.
        /// </summary>
        public void SetBrakesInput( float ratio )
        {
            ratio = IsBlocked ? 1f : ratio;
            SetBrakes( ratio );
        }

        public void SetHandbrakeInput( float ratio )
        {
            SetHandbrake( ratio );
        }

        /// <summary>
        /// Owners are kept in a HashSet, so blocking twice with the same object needs only one
        /// Unblock.
        /// </summary>
        public void Block( object obj )
        {
            lockList.Add( obj );
            SetBrakes( 1f );
        }

        public void Unblock( object obj )
        {
            lockList.Remove( obj );
        }

        public void ForceUnblock()
        {
            lockList.Clear();
        }

        public int RetarderLevel()
        {
            return retarderLevel;
        }

        void SetBrakes( float ratio )
        {
            // Encoded with Utils.Float2ODBII at scale 10000, the same scale VehicleInput uses to
            // decode this channel.
            int value = Utils.Float2ODBII( ratio, 10000 );
            vehicle.data.Set( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Brake, value );
        }

        void SetHandbrake( float ratio )
        {
            int value = Utils.Float2ODBII( ratio, 10000 );
            vehicle.data.Set( VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Handbrake, value );
        }

        VehiclePhysics.VehicleBase vehicle;
        HashSet<object> lockList;
        int retarderLevel;
    }
}
