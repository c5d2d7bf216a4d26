// Input action ids of the raw joystick buttons (the wipers lever of the cockpit: the actions WiperSlow, WiperMid, WiperFast), as IInputService takes them.
namespace TellaDor.Constants
{
    public static class RawButton
    {
        public const int JoystickButton0 = 34;
        public const int JoystickButton9 = 35;
        public const int JoystickButton10 = 36;
    }
}
