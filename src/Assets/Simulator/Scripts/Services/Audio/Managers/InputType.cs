// Input action ids of the car peripherals, as IInputService takes them (the horn is the Rewired action Claxon).
namespace TellaDor.Services
{
    public static class InputType
    {
        public const int CARPERIPHERAL_CAR_KLAXON = 33;
    }
}
