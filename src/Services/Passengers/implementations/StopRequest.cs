/*
 * A single flag that RequestStop sets and ClearRequest resets. It starts false, and repeating
 * either call changes nothing.
 */
namespace TellaDor.Services.Passengers
{
    public class StopRequest : IStopRequest
    {
        public void RequestStop()
        {
            IsStopRequested = true;
        }

        public void ClearRequest()
        {
            IsStopRequested = false;
        }

        public bool IsStopRequested { get; private set; }
    }
}
