/*
 * A BaseInput for trailers, holding brake, aids, cargo and door modules.
 */
namespace VehicleDynamics.Input
{
    public class TrailerInput : BaseInput
    {
        public TrailerBrakesInput brakes;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
    }
}
