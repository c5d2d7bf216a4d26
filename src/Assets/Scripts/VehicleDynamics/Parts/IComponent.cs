// Marks the vehicle's interior components (transform, rigidbody, wheels, input...) that a Vehicle registers by interface.
namespace VehicleDynamics
{
    public interface IComponent
    {
    }
}
