/*
 * Flags contact with power-line entities. Once Init has run, each frame feeds the perception
 * controller's HasPowerLineEntities flag into a FilteredSignalEdge. The edge's OnHigh event raises
 * the infraction, and IsInfringing reports the edge's raw signal.
 */
namespace TellaDor.Services.Infraction
{
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class PowerLineCollisionInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService vehicleService;
        Perception.IVehiclePerceptionController _vehiclePerception;
        #endregion


        #region Components
        FilteredSignalEdge flankedPowerLineCollision;
        #endregion
        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }
        #endregion
        public override void Init()
        {
            // The main vehicle must exist when Init runs. Its perception controller is cached here
            // and read on every Update.
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;

            // Both edge parameters are 0.1. The OnHigh handler is attached once here and removed
            // in Dispose, and each OnHigh raise becomes one infraction event.
            flankedPowerLineCollision = new FilteredSignalEdge(0.1f, 0.1f);
            flankedPowerLineCollision.OnHigh += OnPowerLineCollisionDetected;

            _initialized = true;
        }

        void OnPowerLineCollisionDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            // Update does nothing until Init sets _initialized, because the edge and the
            // perception reference are still null before then.
            if (!_initialized)
                return;

            var hasEntities = _vehiclePerception.HasPowerLineEntities;

            flankedPowerLineCollision.Update(hasEntities);
        }

        public override bool IsInfringing()
        {
            // Returns false when IsInfringing is queried before Init has created the edge.
            return (flankedPowerLineCollision != null) && flankedPowerLineCollision.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                flankedPowerLineCollision.OnHigh -= OnPowerLineCollisionDetected;
            base.Dispose();
        }

        Vector2 vector = new Vector2(0, 180);
    }
}
