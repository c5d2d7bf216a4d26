/*
 * A BaseInput carrying only a pickup four-by-four module.
 */
namespace VehicleDynamics.Input
{
    public class PickupInput : BaseInput
    {
        public Pickup4x4Input pickup4x4Input;
    }
}
