// The project's input action ids of the camera keys (F1-F5 views, I configurator, number and keypad keys for the
// external cameras), as the camera service subscribes to them; they follow the action ids of RewiredActions.
namespace TellaDor.Services
{
    public static class ButtonInputCode
    {
        public const int F1 = 500;
        public const int F2 = 501;
        public const int F3 = 502;
        public const int F4 = 503;
        public const int F5 = 504;
        public const int I = 505;
        public const int Alpha1 = 506;
        public const int Alpha2 = 507;
        public const int Keypad1 = 508;
        public const int Keypad2 = 509;
        public const int Keypad3 = 510;
        public const int Keypad4 = 511;
        public const int Keypad5 = 512;
        public const int Keypad6 = 513;
    }
}
