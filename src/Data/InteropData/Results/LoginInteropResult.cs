// The project's interop results of each operation: login, initial login, exercise info, exercise begin/end, logout.
namespace TellaDor.Services.Interop
{
    /// <summary>How a login goes on: free practice, a scheduled exercise, or an error.</summary>
    public enum LOGIN_CODES
    {
        LOGIN_CONTINUE,
        LOGIN_SCHEDULED,
        LOGIN_ERROR
    }

    public class LoginInteropResult : InterOpResult
    {
        public LOGIN_CODES loginCodes;

        public LoginInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }

    public class InitialLoginInteropResult : InterOpResult
    {
        public InitialLoginInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }

    public class ExerciseInfoInteropResult : InterOpResult
    {
        public ExerciseInfoInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }

    public class BeginExerciseInteropResult : InterOpResult
    {
        public BeginExerciseInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }

    public class EndResult : InterOpResult
    {
        public EndResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }

    public class LogoutInteropResult : InterOpResult
    {
        public LogoutInteropResult(int returnCode, string message, bool hasToInterrupt) : base(returnCode, message, hasToInterrupt) { }
    }
}
