// The project's school-server (Socrates) messages: the requests LegacyProInteropService and the Socrates WS classes
// write as XML, and the replies they parse. Every reply carries ReturnCode ("0" = accepted) and ReturnMessage.
using TellaDor.Event;

namespace TellaDor.Services
{
    public abstract class InteropResponse
    {
        public string ReturnCode;
        public string ReturnMessage;
    }

    public class LoginRequest
    {
        public SimulatorInfo simInfo;
        public string StudentFingerprint;
        public string StudentBIO;
        public string StudentWSQ;
        public string StudentCPF;
        public string InstructorFingerprint;
        public string InstructorBIO;
        public string InstructorWSQ;
        public string InstructorCPF;
    }

    /// <summary>A scheduled exercise of the student: the configuration the instructor set for it.</summary>
    public class ScheduledExercise
    {
        public ExerciseConfig ExerciseConfig;
    }

    public class LoginResponse : InteropResponse
    {
        public string SessionID;
        public BaseStudent StudentProfile;
        public ScheduledExercise scheduledExercise;
        public FreeExercise freeExercise;
        public Exercises exercises;
    }

    public class LogoutRequest
    {
    }

    public class LogoutResponse : InteropResponse
    {
    }

    public class ExerciseInfoRequest
    {
        public string ExerciseID;
    }

    public class ExerciseInfoResponse : InteropResponse
    {
        /// <summary>"1" for an exercise of a teaching plan, "0" otherwise.</summary>
        public string ExerciseType;
        /// <summary>"1" when the exercise was scheduled by the instructor.</summary>
        public string ScheduledExercise;
        public string TMFilePath;
        public ExerciseConfig ExerciseConfig;
    }

    public abstract class SessionRequestMessage
    {
        public SimulatorInfo SimulatorInfo;
        public string StudentID;
        public string InstructorID;
        public string StudentFingerprint;
        public string InstructorFingerprint;
        public string StudentCPF;
        public string InstructorCPF;
        public string SessionID;
    }

    public class SessionBeginRequestMessage : SessionRequestMessage
    {
        public string ExerciseID;
        public ExerciseConfig ExerciseConfig;
    }

    public class SessionBeginResponseMessage : InteropResponse
    {
        public string SessionID;
    }

    public class SessionEndRequestMessage : SessionRequestMessage
    {
        public string Status;
        public string BeginTime;
        public string EndTime;
        public ExerciseResults ExerciseResults;
    }

    public class SessionEndResponseMessage : InteropResponse
    {
        public string ExerciseCalification;
    }
}
