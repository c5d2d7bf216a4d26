// The project's error group of the rear-view mirror service and its error codes, as it reports them on failure.
namespace TellaDor.Services
{
    public enum ServiceGroupError
    {
        Rearview = ErrorCodes.GROUP_REARVIEW
    }

    public enum RearviewServiceError
    {
        CONFIGURATION_FAILED = ErrorCodes.CODE_REARVIEW_CONF,
        ADD_REARVIEW_FAILED = ErrorCodes.CODE_REARVIEW_LIST,
        INITIALIZED_TWICE
    }
}
