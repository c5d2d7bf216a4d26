// Error group a TellaDor service passes to OnServiceFailed (values follow ErrorCodes).
namespace TellaDor.Services
{
    public static class ServiceError
    {
        public const int ALREADY_INITIALIZED = ErrorCodes.GROUP_SERVICES;
    }
}
