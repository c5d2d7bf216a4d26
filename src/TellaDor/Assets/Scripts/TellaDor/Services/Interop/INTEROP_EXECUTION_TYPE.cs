// The project's INTEROP_EXECUTION_TYPE: the school-server operation in progress. Its value is the timeout error
// code of that operation in group 31 (ErrorCodes.CODE_*_TIMEOUT: the operation's WS error offset + the call-timeout code 15).
namespace TellaDor.Services
{
    public enum INTEROP_EXECUTION_TYPE
    {
        LOGIN = 5115,
        SESSION_BEGIN = 5215,
        SESSION_END = 5315,
        LOGOUT = 5515
    }
}
