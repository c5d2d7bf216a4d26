// The project's input action ids by use (axes and buttons read by the bus writer and the camera actions); the
// driving axes are the RewiredActions pedals and wheel, the others follow the camera keys of ButtonInputCode.
public static class UserInput
{
    public static class Axis
    {
        public const int Horizontal = (int)RewiredActions.SteeringWheelK;
        public const int Gas = (int)RewiredActions.PedalThrottle;
        public const int Vertical = (int)RewiredActions.PedalBrake;
        public const int HandAccelerator = 514;
    }

    public static class Buttons
    {
        public const int UseVehicle = 515;
        public const int RideCameraRotateLeft = 516;
        public const int RideCameraRotateRight = 517;
    }
}
