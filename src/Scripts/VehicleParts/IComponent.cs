// The project's mark of a vehicle's own component (input, rigidbody, transform wrappers of the vehicle);
// nothing in src calls a member through it.
namespace VehicleDynamics
{
    public interface IComponent
    {
    }
}
