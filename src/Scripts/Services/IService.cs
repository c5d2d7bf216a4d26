// The project's service contract: a name, a ready flag and the ready/failed events every service raises.
namespace TellaDor.Services
{
    public delegate void ServiceReady(IService service);

    public delegate void ServiceInitializationFailed(IService service, int errorGroup, int errorCode, string reason);

    public interface IService
    {
        string ServiceName { get; }
        bool IsServiceReady { get; }

        event ServiceReady OnServiceReady;
        event ServiceInitializationFailed OnServiceFailed;
    }
}
