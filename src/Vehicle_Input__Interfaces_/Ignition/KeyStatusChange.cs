// Raised by an ignition when its key moves to another position.
namespace VehicleDynamics
{
    public delegate void KeyStatusChange(IgnitionState keyStatus);
}
