// The error group and code the RecordService raises through OnServiceFailed when it is instanced twice (the same
// pair as the other scene services: services group, instanced twice).
namespace TellaDor.Services.Replay
{
    public enum ServiceFailureLevels
    {
        Error = ErrorCodes.GROUP_SERVICES
    }

    public enum ServiceFailures
    {
        ServiceInstatiatedMoreThanOnce = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE
    }
}
