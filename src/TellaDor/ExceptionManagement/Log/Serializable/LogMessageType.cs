// Level of a serializable log message, also passed as the code of OnServiceFailed.
namespace TellaDor.ExceptionManagement.Log.Serializable
{
    public enum LogMessageType
    {
        Info
    }
}
