/*
 * Scene service that exposes telemetry received over the network. Initialization subscribes it to
 * the global telemetry service, creates a NetTelemetryManager in receive mode (which requests and
 * caches values from the sending peer), marks it ready and publishes the vehicle service. Value
 * reads are forwarded to that manager, and ending the exercise closes it.
 */
using TellaDor.Services.Network;
using VehicleDynamics;
using TellaDor.ZMS;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    public class PITelemetryService : MonoService, ITelemetryService
    {
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        [Inject] private INetworkMessageService netMessageService;
        [Inject] private IGlobalTelemetryService _globalTelemetryService;
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IEventHUB eventHUB;

        private NetTelemetryManager netTelemetry;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and stops before subscribing or creating a
            // manager.
            if (CheckInstance())
            {
                if (OnServiceFailed.IsNotNull()) OnServiceFailed(this, 19, 1, $"Service {ServiceName} has been instanced twice");
                return;
            }

            _globalTelemetryService.SubscribeTelemetryService(this);

            netTelemetry = new NetTelemetryManager();
            netTelemetry.InitReceiveMode(netMessageService);

            IsServiceReady = true;

            if (OnServiceReady.IsNotNull()) OnServiceReady(this);

            eventHUB.Publish<IVehicleService>(_vehicleService);
        }


        /// <summary>
        /// The read methods require InitializeInScene to have run first, because netTelemetry is
        /// created there.
        /// </summary>
        public float GetValue(TelemetryId id)
        {
            return netTelemetry.GetValue(id);
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            return netTelemetry.TryGetValue(id, out value);
        }

        public void FinalizeInScene()
        {
            _globalTelemetryService.UnsubscribeTelemetryService();
        }

        public void OnExerciseEndInScene()
        {
            // Close unregisters the receive handler, but values already cached stay readable.
            netTelemetry.Close();
            IsServiceReady = false;
        }

        public bool ContainsId(TelemetryId id)
        {
            return netTelemetry.ContainsId(id);
        }

        public bool ExistsTelemetryInfo()
        {
            return true;
        }
    }
}
