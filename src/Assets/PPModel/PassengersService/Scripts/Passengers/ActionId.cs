// Input action ids of the bus passenger controls (stop requests, boarding, reset), as IInputService takes them.
namespace TellaDor.Services.Passengers
{
    public enum ActionId
    {
        ResetPassenger = 520,
        BusStopCommon,
        UploadCommon,
        BusStopHandicapped,
        UploadHandicapped
    }
}
