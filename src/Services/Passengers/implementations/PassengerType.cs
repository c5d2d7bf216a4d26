// The project's kinds of bus passenger (also sent over the network as an int).
namespace TellaDor.Services.Passengers
{
    public enum PassengerType
    {
        Common,
        Handicapped
    }
}
