/*
 * Flags driving a tracked vehicle with the brake pedal pressed. Init pulls the input, tracks and
 * engine components from the main vehicle's dynamics and enables the component. Update then
 * combines engine running, any non-zero track value and pedal braking. It feeds the result to a
 * FilteredSignalEdge built with parameters of 1.0, whose OnHigh raises the infraction.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class TracksBrakeDrivingInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleInput _input;
        ITracks _tracksController;
        IEngine _engine;
        IVehicleService _vehicleService;
        #endregion
        #region Components
        FilteredSignalEdge _flankedDrivingWithBrake;
        #endregion
        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Disabled at injection so that Unity skips Update until Init has cached the
            // components and re-enables it.
            enabled = false;
            _vehicleService = vehicleService;
        }
        #endregion
        public override void Init()
        {
            var vehicle = _vehicleService.MainVehicle.Dynamics;
            _input = vehicle.GetInteriorComponent<IVehicleInput>();
            _tracksController = vehicle.GetInteriorComponent<ITracks>();
            _engine = vehicle.GetInteriorComponent<IEngine>();

            // Both parameters are 1.0, larger than the 0.1 that several sibling checks use.
            _flankedDrivingWithBrake = new FilteredSignalEdge(1.0f, 1.0f);
            _flankedDrivingWithBrake.OnHigh += OnDrivingWithBrakeDetected;

            enabled = true;

            _initialized = true;
        }

        void OnDrivingWithBrakeDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            var isPedalBraking = _input.IsBraking();
            var isEngineOn = _engine.IsWorking();
            // Either track being non-zero counts, in either direction; a zero left track with a
            // negative right track still counts.
            var hasTrack = _tracksController.LeftTrack != 0 || _tracksController.RightTrack != 0;
            // All three must hold together; for example, braking with the engine off never
            // triggers.
            var isMovingWithBrake = isEngineOn && hasTrack && isPedalBraking;

            _flankedDrivingWithBrake.Update(isMovingWithBrake);
        }

        public override bool IsInfringing()
        {
            return (_flankedDrivingWithBrake != null) && _flankedDrivingWithBrake.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                _flankedDrivingWithBrake.OnHigh -= OnDrivingWithBrakeDetected;
            base.Dispose();
        }
    }
}
