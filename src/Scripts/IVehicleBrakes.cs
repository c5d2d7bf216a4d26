using System.Collections.Generic;

// The project's IVehicleBrakes: the public surface of VehicleBrakes, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleBrakes
    {
        void SetVehiclePhysics( VehiclePhysics.VehicleBase vehiclebase );
        void SetRetarderLevel( int value );
        void SetNextRetarderLevel();
        void SetPreviousRetarderLevel();
        bool IsBlocked { get; }
        void SetBrakesInput( float ratio );
        void SetHandbrakeInput( float ratio );
        void Block( object obj );
        void Unblock( object obj );
        void ForceUnblock();
        int RetarderLevel();
    }
}
