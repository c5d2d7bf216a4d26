// The kinds of snow plow: a straight (turnable) plow or a wedge.
namespace VehicleDynamics
{
    public enum SnowPlowType
    {
        Plow,
        Wedge
    }
}
