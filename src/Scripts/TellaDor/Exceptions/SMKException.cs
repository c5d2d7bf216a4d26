using System;

// The project's own exception: an error group (domain) and a code within it, plus the reason.
namespace TellaDor.Exceptions
{
    public class SMKException : Exception
    {
        public int ErrorGroup { get; private set; }
        public int ErrorCode { get; private set; }

        public SMKException(int errorGroup, int errorCode, string message)
            : base(message)
        {
            ErrorGroup = errorGroup;
            ErrorCode = errorCode;
        }

        public SMKException(SimulatorException error)
            : this(ErrorCodes.GROUP_NO_ERROR, (int)error, error.ToString())
        {
        }
    }
}
