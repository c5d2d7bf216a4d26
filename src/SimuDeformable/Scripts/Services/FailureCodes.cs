// The project's service failure codes as the physic environment service reports them: what failed (error group)
// and how badly (error code).
namespace TellaDor.Events
{
    public static class FailureType
    {
        public const int InitializationFail = ErrorCodes.GROUP_SERVICES;
        public const int WorldBuilt = ErrorCodes.GROUP_ENVIRONMENT;
    }

    public static class FailureLevel
    {
        public const int Failed = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
        public const int Fail = ErrorCodes.CODE_GROUNDMANAGER_NOT_FOUND;
    }
}
