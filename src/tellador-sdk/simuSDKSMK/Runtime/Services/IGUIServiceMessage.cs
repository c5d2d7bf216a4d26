// The project's GUI event message: what the GUI service publishes on the event hub (NotifyEventMessage).
namespace TellaDor.Services
{
    public interface IGUIServiceMessage
    {
    }
}
