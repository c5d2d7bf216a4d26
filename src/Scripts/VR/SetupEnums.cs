// Service-manager failure codes of the Setup scheme, passed as ints to OnServiceFailed (values follow ErrorCodes).
namespace Setup.global.enums
{
    public static class serviceManagerErrorCodes
    {
        public const int serviceFailDoubleInstance = ErrorCodes.GROUP_SERVICES;
    }

    public static class invalidConfigurationCodes
    {
        public const int ok = 0;
    }
}
