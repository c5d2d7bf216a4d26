// Input action ids of the raw joystick buttons (the wipers lever of the cockpit), as IInputService takes them.
namespace TellaDor.Constants
{
    public static class RawButton
    {
        public const int JoystickButton0 = 800;
        public const int JoystickButton9 = 809;
        public const int JoystickButton10 = 810;
    }
}
