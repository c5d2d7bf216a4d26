/*
 * A BaseInput carrying only a fork input module.
 */
namespace VehicleDynamics.Input
{
    public class ForkliftInput : BaseInput
    {
        public ForkInput forkInput;
    }
}
