/*
 * Flags driving faster than 50 km/h while the pickup's chains are active. Init finds the
 * UserVehiclePickup and the rigidbody on the main vehicle and builds a FilteredSignalEdge whose
 * OnHigh raises the infraction. It then enables the component so that Update starts feeding the
 * edge each frame.
 */
namespace TellaDor.Services.Infraction
{
    using TellaDor.Vehicles;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class SpeedWithChainsInfraction : InfractionMonobehaviour
    {
        #region Services
        IVehicleService vehicleService;
        #endregion

        #region Components

        FilteredSignalEdge flankedChains;
        UserVehiclePickup userVehicle;
        IVehicleRigidbody vehicleRigidbody;


        #endregion

        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init has cached the components Update reads.
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            flankedChains = new FilteredSignalEdge(0.1f, 0.1f);
            flankedChains.OnHigh += OnChains;

            enabled = true;

            _initialized = true;

        }
        void Update()
        {
            if (!_initialized)
                return;
            
            // The speed is not made absolute here, so only positive readings above 50 trigger; a
            // negative speed never does. Exactly 50 km/h does not count.
            var flag = userVehicle.activeChains && vehicleRigidbody.SpeedInKilometersPerHour() > 50;

            flankedChains.Update(flag);
        }


        void OnChains()
        {
            FireInfractionEvent();
        }

        public override bool IsInfringing()
        {
            // Returns false before Init has created the edge.
            return (flankedChains != null) && flankedChains.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
                flankedChains.OnHigh -= OnChains;
            base.Dispose();
        }
    }
}
