// Whatever takes in a passenger at the end of a section's transfer (the bus or the bus stop that receives it).
namespace TellaDor.Services.Passengers
{
    public interface IPassengerReceiver
    {
        void Receive(IPassenger p);
    }
}
