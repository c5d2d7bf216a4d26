// The project's error resolver: turns an error group, code and message into the descriptor the web-service and
// interop callers show. Any non-zero code interrupts the running operation.
namespace TellaDor.Exceptions
{
    public class ErrorDescriptor
    {
        public int GroupCode { get; private set; }
        public int ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public bool MustInterrupExecution { get; private set; }

        public ErrorDescriptor(int groupCode, int errorCode, string errorMessage, bool mustInterrupExecution)
        {
            GroupCode = groupCode;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            MustInterrupExecution = mustInterrupExecution;
        }
    }

    public class ErrorResolver
    {
        public ErrorDescriptor GetErrorDescriptor(int groupCode, int errorCode, string message)
        {
            return new ErrorDescriptor(groupCode, errorCode, message, errorCode != ErrorCodes.CODE_NO_ERROR);
        }
    }
}
