// The project's ignition key positions; the first three in the order of the data bus key (-1 off, 0 on, 1 start).
namespace VehicleDynamics
{
    public enum IgnitionState { Off, Drive, Ignite, Start }
}
