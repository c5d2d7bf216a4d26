using TellaDor.Services.Network.Messages;

// The project's instructor-panel network message ids (HCOM_PI_Value sends its action as a PIEVENT message).
namespace TellaDor.HUD
{
    public enum Messages : short
    {
        PIEVENT = (short)NetMessageType.PI_EVENT
    }
}
