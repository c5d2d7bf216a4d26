/*
 * Forwards telemetry reads to whichever scene-level ITelemetryService is currently subscribed, and
 * falls back to 0 or false when none is. A scene service attaches through
 * SubscribeTelemetryService; once it reports ready, Broadcast sets the pause state and raises
 * OnSceneTelemetryServiceReady. Optional replay pause and play signals toggle a shared paused flag
 * and raise the graph events. Dispose stops listening to those signals.
 */
using TellaDor.SimulatorModes;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    public class GlobalTelemetryService : IGlobalTelemetryService
    {
        public string ServiceName { get { return this.GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        /// <summary>
        /// Set to true in Inject; changed afterwards only by OnPlay, OnPause and Broadcast.
        /// </summary>
        private bool _telemetryPaused;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event System.Action OnSceneTelemetryServiceReady;
        public event System.Action OnSceneTelemetryServiceNoReady;
        public event System.Action OnPauseGraph;
        public event System.Action OnPlayGraph;

        public DiContainer Container { get; private set; }
        public HUDVehicleData VehicleInfo { get; set; }

        private PauseReplaySignal _pauseReplaySignal;
        private PlayReplaySignal _playReplaySignal;
        private ITelemetryService _telemetryService;
        private ISimulatorModes _simModes;

        public GlobalTelemetryService(DiContainer container)
        {
            Container = container;
        }

        [Inject]
        private void Inject(ISimulatorModes simulatorModes, [InjectOptional] PauseReplaySignal pauseReplaySignal, [InjectOptional] PlayReplaySignal playReplaySignal)
        {
            _simModes = simulatorModes;
            _pauseReplaySignal = pauseReplaySignal;
            _playReplaySignal = playReplaySignal;

            // Either signal may be missing, and then only Broadcast can change the paused state.
            if (_pauseReplaySignal.IsNotNull()) _pauseReplaySignal.Listen(OnPause);
            if (_playReplaySignal.IsNotNull()) _playReplaySignal.Listen(OnPlay);

            // Starts paused until a play signal arrives or a scene service becomes ready outside
            // replay mode.
            _telemetryPaused = true;
        }

        private void OnPlay()
        {
            _telemetryPaused = false;

            if (OnPlayGraph.IsNotNull()) OnPlayGraph();
        }

        private void OnPause()
        {
            _telemetryPaused = true;

            if (OnPauseGraph.IsNotNull()) OnPauseGraph();
        }

        public void GlobalInitialization()
        {
            IsServiceReady = true;

            if (OnServiceReady.IsNotNull()) OnServiceReady(this);
        }

        public float GetValue(TelemetryId id)
        {
            // With nothing subscribed this returns 0, which looks the same as a real zero reading;
            // TryGetValue returns false in that case.
            if (_telemetryService.IsNotNull()) return _telemetryService.GetValue(id);

            else return 0;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (_telemetryService.IsNotNull()) return _telemetryService.TryGetValue(id, out value);

            else
            {
                value = 0;
                return false;
            }
        }

        public bool AmSubscribedToService()
        {
            if (_telemetryService.IsNotNull()) return true;

            else return false;
        }

        public void SubscribeTelemetryService(ITelemetryService telemetryService)
        {
            _telemetryService = telemetryService;
            // Readiness is reported through Broadcast, which detaches itself the first time it
            // runs.
            _telemetryService.OnServiceReady += Broadcast;
        }

        private void Broadcast(IService service)
        {
            // Removing the handler here means a service that raises ready more than once still
            // broadcasts only once.
            _telemetryService.OnServiceReady -= Broadcast;

            // In replay mode telemetry stays paused until a play signal arrives; in any other mode
            // it is unpaused here.
            _telemetryPaused = _simModes.IsReplayMode();

            if (OnSceneTelemetryServiceReady.IsNotNull()) OnSceneTelemetryServiceReady();
        }

        public void UnsubscribeTelemetryService()
        {
            // After this, GetValue returns 0 and AmSubscribedToService returns false until another
            // service subscribes.
            _telemetryService = null;

            if (OnSceneTelemetryServiceNoReady.IsNotNull()) OnSceneTelemetryServiceNoReady();
        }

        public void Dispose()
        {
            // Each signal is unlistened and cleared, so a second Dispose call does nothing.
            if (_pauseReplaySignal.IsNotNull())
            {
                _pauseReplaySignal.Unlisten(OnPause);
                _pauseReplaySignal = null;
            }

            if (_playReplaySignal.IsNotNull())
            {
                _playReplaySignal.Unlisten(OnPlay);
                _playReplaySignal = null;
            }
        }

        public bool TelemetryPaused()
        {
            return _telemetryPaused;
        }
    }
}
