/*
 * Flags exceeding a speed limit read from the vehicle's static settings. Init only subscribes to
 * vehicle readiness. OnVehicleReady then caches the rigidbody, reads SpeedLimit, builds the
 * FilteredSignalEdge, enables the component and marks it initialized, so Update and IsInfringing
 * do nothing until the vehicle is ready. Each frame the absolute speed in km/h is compared with
 * the limit, and the edge's OnHigh raises the infraction.
 */
namespace TellaDor.Services.Infraction
{
    using UnityEngine;
    using Zenject;
    using VehicleDynamics;
    using TellaDor;

    public class SettedSpeedLimitInfraction : InfractionMonobehaviour
    {
        #region Inject
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Kept disabled until OnVehicleReady, so Unity skips Update meanwhile.
            enabled = false;
            this.vehicleService = vehicleService;
        }
        #endregion
        #region Services
        IVehicleService vehicleService;
        #endregion
        #region Properties
        IVehicleRigidbody vehicleRigidbody;
        /// <summary>
        /// Serialized, but whatever the inspector holds is overwritten in OnVehicleReady.
        /// </summary>
        [SerializeField] int speedLimit;
        #endregion
        #region Components
        FilteredSignalEdge flankedSettedSpeedLimit;
        #endregion
        public override void Init()
        {
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            speedLimit = vehicleService.StaticInfo.MotorVehicle.SerializedSettings.SpeedLimit;
            flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;

            enabled = true;

            _initialized = true;
        }

        void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;
            
            // The comparison is strict and uses absolute speed: with a limit of 80, both 80.5 and
            // -80.5 km/h infringe, while exactly 80 does not.
            var flag = Mathf.Abs(vehicleRigidbody.SpeedInKilometersPerHour()) > speedLimit;

            flankedSettedSpeedLimit.Update(flag);
        }

        public override bool IsInfringing()
        {
            return (flankedSettedSpeedLimit != null) && flankedSettedSpeedLimit.RawSignal;
        }

        public override void Dispose()
        {
            // Only unhooks once OnVehicleReady has run, which is where the edge is created.
            if (_initialized)
                flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
            base.Dispose();
        }
    }
}
