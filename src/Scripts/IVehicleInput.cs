
// The project's IVehicleInput: the public surface of VehicleInput, which implements it.
namespace VehicleDynamics
{
    public interface IVehicleInput
    {
        int KeyState();
        float Throttle();
        bool IsHandbrake();
        float FrontBrake();
        float RearBrake();
        float ClutchPedal();
        void SetClutchPedal( float value );
        bool IsBraking();
        int RetarderPosition();
        bool IsTrailerBrake();
        bool IsHiddenBrake();
        void SetTrailerBrake( float brake );
        void SetHiddenBrake( float hiddenBrake );
        float Steer();
    }
}
