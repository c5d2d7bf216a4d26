// The project's PassengerEvent: which passenger flow a bus-stop action follows (set in the FSM's inspector).
namespace TellaDor.PlayMaker.Actions
{
    public enum PassengerEvent
    {
        /// <summary>Passengers ask to get off: the unboarding flow.</summary>
        StopRequest,
        /// <summary>Passengers wait to get on: the boarding flow.</summary>
        UploadRequest
    }
}
