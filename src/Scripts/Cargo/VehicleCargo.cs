// The load on a vehicle's own body (truck box, trailer bed): a solid load on the vehicle's rigidbody.
namespace VehicleDynamics
{
    public class VehicleCargo : SolidCargo
    {
        public override Type CargoType => Type.Vehicle;
    }
}
