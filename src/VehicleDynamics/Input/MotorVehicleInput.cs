/*
 * A BaseInput for road vehicles, holding driving, cargo and door modules. It holds both a
 * DoorsInput and a DoorsWithRampInput field.
 */
namespace VehicleDynamics.Input
{
    public class MotorVehicleInput : BaseInput
    {
        public SteeringWheelInput steeringWheel;
        public AxisInput throttle;
        public ClutchInput clutch;
        public VehicleKeyInput ignition;
        public BrakesInput brakes;
        public GearInput gearInput;
        public SpeedControlInput speedControl;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
        public DoorsWithRampInput doorsWithramp;
    }
}
