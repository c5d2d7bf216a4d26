// The project's ignition key positions.
namespace VehicleDynamics
{
    public enum IgnitionState { Off, Ignite, Start, Drive }
}
