// The project's error groups (SMKExceptionId) and codes (SMKExceptionType) passed to SMKException and OnServiceFailed.
namespace TellaDor.Exceptions
{
    public static class SMKExceptionId
    {
        public const int TWICE_INIT = ErrorCodes.GROUP_SERVICES;
        public const int GOT_NO_ENTITY_LOADER = ErrorCodes.GROUP_ENTITIES_FACTORY;
    }

    public static class SMKExceptionType
    {
        public const int NOT_SUPPORTED = 1;
        public const int NONEXISTENT_INFORMATION = 2;
        public const int SERVICE_INITIALIZING_FAIL = 3;
    }

    public enum SimulatorException
    {
        ExerciseFailedToInitialize = 1
    }
}
