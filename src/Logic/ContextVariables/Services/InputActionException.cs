using TellaDor.Exceptions;

// The project's error for an input action id that none of the Rewired maps declares (input group, code 1).
namespace TellaDor.Services
{
    public class InputActionException : SMKException
    {
        public InputActionException(string actionId)
            : base(ErrorCodes.GROUP_INPUT, ErrorCodes.CODE_INPUT_ACTION_NOT_FOUND, $"Input action [{actionId}] is not in the input maps")
        {
        }
    }
}
