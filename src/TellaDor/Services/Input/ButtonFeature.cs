// Input action ids of the cockpit feature buttons, as IInputService takes them.
namespace TellaDor.Services.Input
{
    public static class ButtonFeature
    {
        public const int SetWirelessOrSocratesPresenceButton = 700;
    }
}
