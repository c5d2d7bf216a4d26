// How a passenger occupies a place in the vehicle: standing or seated.
namespace TellaDor.Services.Passengers
{
    public enum Pose
    {
        Stand,
        Seat
    }
}
