// The retarder contract of a motor vehicle (registered as an interior component).
namespace VehicleDynamics
{
    public interface IRetarderController
    {
    }
}
