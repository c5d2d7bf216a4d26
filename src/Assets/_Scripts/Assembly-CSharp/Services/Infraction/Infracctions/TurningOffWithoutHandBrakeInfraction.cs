/*
 * Flags switching the ignition off with the handbrake released. Init caches the input and ignition
 * components and enables the component. From then on, each frame feeds "key in IgnitionState.Off
 * and no handbrake" to a FilteredSignalEdge with parameters of 1.0, whose OnHigh raises the
 * infraction. The condition holds for as long as the key stays off without the handbrake, not only
 * at the moment of switching.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class TurningOffWithoutHandBrakeInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleInput _input;
        IIgnitionController _ignitionController;
        IVehicleService _vehicleService;
        #endregion
        #region Components
        FilteredSignalEdge _flankedParkingWithoutHandbrake;
        #endregion
        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Disabled so Unity skips Update until Init has fetched the components.
            enabled = false;
            _vehicleService = vehicleService;
        }
        #endregion
        public override void Init()
        {
            var vehicle = _vehicleService.MainVehicle.Dynamics;
            _input = vehicle.GetInteriorComponent<IVehicleInput>();
            _ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();

            _flankedParkingWithoutHandbrake = new FilteredSignalEdge(1.0f, 1.0f);
            _flankedParkingWithoutHandbrake.OnHigh += OnParkingWithoutHandbrakeDetected;

            enabled = true;

            _initialized = true;
        }

        void OnParkingWithoutHandbrakeDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            var handbreakOn = _input.IsHandbrake();
            // Key Off with the handbrake released gives true. Applying the handbrake, or any other
            // key state, gives false.
            var turnOfWithoutbreak = _ignitionController.KeyStatus == IgnitionState.Off && !handbreakOn;

            _flankedParkingWithoutHandbrake.Update(turnOfWithoutbreak);
        }

        public override bool IsInfringing()
        {
            // Returns false before Init has created the edge.
            return (_flankedParkingWithoutHandbrake != null) && _flankedParkingWithoutHandbrake.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                _flankedParkingWithoutHandbrake.OnHigh -= OnParkingWithoutHandbrakeDetected;
            base.Dispose();
        }
    }
}
