using TellaDor.SimulatorModes;
using Zenject;

// The project's IGlobalTelemetryService: the public surface of GlobalTelemetryService, which implements it, plus IGlobalService.
namespace TellaDor.Services.Telemetry
{
    public interface IGlobalTelemetryService : IGlobalService
    {
        event System.Action OnSceneTelemetryServiceReady;
        event System.Action OnSceneTelemetryServiceNoReady;
        event System.Action OnPauseGraph;
        event System.Action OnPlayGraph;
        DiContainer Container { get; }
        HUDVehicleData VehicleInfo { get; set; }
        float GetValue(TelemetryId id);
        bool TryGetValue(TelemetryId id, out float value);
        bool AmSubscribedToService();
        void SubscribeTelemetryService(ITelemetryService telemetryService);
        void UnsubscribeTelemetryService();
        void Dispose();
        bool TelemetryPaused();
    }
}
