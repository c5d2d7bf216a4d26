/*
 * Flags standing still on a railway. Once Init has run, each frame combines the perception
 * controller's InARailway flag with a speed under 2 km/h and feeds the result to a
 * FilteredSignalEdge. The edge's OnHigh raises the infraction, and IsInfringing reports its raw
 * signal. Init needs a main vehicle with dynamics and a perception controller.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class StoppedInARailwayInfracction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService _vehicleService;
        #endregion
        #region Components
        FilteredSignalEdge _flankedStoppedInARailway;
        Perception.IVehiclePerceptionController _vehiclePerception;
        IVehicleRigidbody _vehiclePhysics;
        #endregion
        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }
        #endregion
        public override void Init()
        {
            var vehicle = _vehicleService.MainVehicle.Dynamics;
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePhysics = vehicle.VehicleRigidbody;

            _flankedStoppedInARailway = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedStoppedInARailway.OnHigh += OnStoppedInARailwayDetected;

            _initialized = true;
        }

        void OnStoppedInARailwayDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            var isInARailway = _vehiclePerception.InARailway;
            // Uses signed speed, not absolute speed, so any negative reading also counts as not
            // moving. For example, 1.9 km/h gives true and 2.0 gives false.
            var isNotMoving = _vehiclePhysics.SpeedInKilometersPerHour() < 2;
            _flankedStoppedInARailway.Update(isInARailway && isNotMoving);
        }

        public override bool IsInfringing()
        {
            // Returns false before Init has created the edge.
            return (_flankedStoppedInARailway != null) && _flankedStoppedInARailway.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                _flankedStoppedInARailway.OnHigh -= OnStoppedInARailwayDetected;
            base.Dispose();
        }
    }
}
