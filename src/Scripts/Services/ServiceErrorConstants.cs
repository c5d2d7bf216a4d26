// The project's error groups, codes and levels passed as ints to OnServiceFailed, IErrorHandler.RaiseError and
// the orchestrator plugins' Failed/OnPluginError. Values follow ErrorCodes where it names the same error.
namespace TellaDor.Services
{
    public enum ErrorDomain
    {
        SERVICE = ErrorCodes.GROUP_SERVICES,
        CERBERUS = ErrorCodes.GROUP_CERBERUS
    }

    public static class ErrorCode
    {
        public const int SERVICE_ALREADY_INITIALIZED = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
        public const int SERVICE_CALL_FAILED = 2;
        public const int SERVICE_EXECUTION_FAILED = 3;
        public const int OrchestratorServiceMultipleInstance = ErrorCodes.GROUP_ORCHESTRATOR;

        public const int CERBERUS_FAILED_TO_CREATE_CERBERUS = ErrorCodes.CODE_CEBERUS_CREATION_ERROR;
        public const int CERBERUS_PARSER_DOING_IT_BADLY = ErrorCodes.CODE_XML_READ_NO_MATCHING_NODE_PARENT;
        public const int CERBERUS_RESPONSE_NOT_PARSED = ErrorCodes.CODE_RETURN_CODE_NOT_FOUND;
        public const int CERBERUS_RESPONSE_WRONG_NODENAME = ErrorCodes.CODE_RETURN_PARAMETER_NOT_FOUND;
    }

    public static class ErrorType
    {
        public const int Warning = 1;
        public const int Fatal = 2;
    }

    public static class ErrorLevel
    {
        public const int Warning = 1;
        public const int CriticalErrorLevel = 2;
        public const int Fatal = 3;
    }

    public static class ServiceErrorCode
    {
        public const int SERVICE_ALREADY_INITIALIZED = ErrorCodes.GROUP_SERVICES;
    }

    public static class ServiceFailReasons
    {
        public const int ServiceInitializedTwice = ErrorCodes.GROUP_SERVICES;
    }

    public static class FailurePluginType
    {
        public const int Service = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_SERVICES_ERROR;
    }

    public enum ErrorGUIType
    {
        ORCHESTATOR_RETRY = ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS
    }

    public enum ErrorSubType
    {
        CONFIGURATION_FILE_CORRUPTED = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR,
        REPLAY_FILE_NOT_FOUND = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_REPLAY_FILENOTFOUND,
        REPLAY_FILE_PATH_NOT_DEFINED = 6
    }

    public enum OrchestratorGroupError
    {
        Plugin = ErrorCodes.GROUP_ORCHESTRATOR_PLUGINS
    }

    public enum OrchestratorError
    {
        PluginNotFound = ErrorCodes.CODE_ORCHESTRATOR_PLUGINS_ERROR
    }
}
