/*
 * A BaseInput carrying only a snow plow module.
 */
namespace VehicleDynamics.Input
{
    public class SnowRemovalVehicleInput : BaseInput
    {
        public SnowPlowInput snowPlowInput;
    }
}
