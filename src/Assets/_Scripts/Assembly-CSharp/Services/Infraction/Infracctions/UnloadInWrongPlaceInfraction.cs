/*
 * Flags unloading cargo outside the right zone. Each frame, a drop in the cargo fill level since
 * the previous frame counts as unloading. While that lasts, any material container that is
 * unloading outside its right zone latches isUnloadingInRightZone to false. The negation of that
 * flag feeds a FilteredSignalEdge whose OnHigh raises the infraction. Init leaves the check
 * uninitialized when the vehicle has no cargo or no material containers.
 */
namespace TellaDor.Services.Infraction
{
    using VehicleDynamics;
    using Zenject;

    public class UnloadInWrongPlaceInfraction : InfractionMonobehaviour
    {
        #region Attributes
        /// <summary>
        /// Holds the fill level from the previous frame and starts at 0 until the first Update
        /// stores a real level.
        /// </summary>
        float prevCargo;
        /// <summary>
        /// Starts false, but the first frame without unloading sets it true.
        /// </summary>
        bool isUnloadingInRightZone;
        #endregion

        #region Components
        FilteredSignalEdge flankedUnloadInWrongPlace;

        #endregion

        #region Services
        IVehicleService vehicleService;
        ICargo cargo;
        CMaterialContainer[] materialContainers;
        #endregion

        #region Injections
        [Inject] void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }
        #endregion

        public override void Init()
        {
            cargo = vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();
            materialContainers = vehicleService.MainVehicle.GetComponentsInVehicle<CMaterialContainer>();

            // Returning here leaves _initialized false, so Update and Dispose do nothing.
            if(cargo == null || materialContainers.Length == 0)
                return;

            flankedUnloadInWrongPlace = new FilteredSignalEdge(0.0f, 0.0f);
            flankedUnloadInWrongPlace.OnHigh += OnUnloadInWrongPlaceDetected;

            enabled = true;

            _initialized = true;
        }

        bool InUnloadingInRightZone()
        {
            // Once set false during an unloading, the flag stays false until a frame where the
            // fill level did not drop, even if the container reaches the right zone. For example,
            // a level going from 10 to 9 with a container unloading outside its zone gives false,
            // so the condition is true.
            if (IsUserCargoUnloading())
            {
                foreach (CMaterialContainer container in materialContainers)
                    if (container.IsUnloading() && !container.IsInRightZone())
                        isUnloadingInRightZone = false;
            }

            if (!IsUserCargoUnloading())
                isUnloadingInRightZone = true;

            return isUnloadingInRightZone;
        }

        void OnUnloadInWrongPlaceDetected()
        {
            FireInfractionEvent();
        }

        void UpdateValues()
        {
            prevCargo = cargo.FillLevel();
        }

        bool IsUserCargoUnloading()
        {
            return cargo.FillLevel() < prevCargo;
        }

        void Update()
        {
            if (!_initialized)
                return;

            var condition = !InUnloadingInRightZone();
            flankedUnloadInWrongPlace.Update(condition);

            // prevCargo is refreshed only after the check; refreshing it first would compare the
            // level with itself and never detect unloading.
            UpdateValues();
        }

        public override bool IsInfringing()
        {
            return (flankedUnloadInWrongPlace != null) && flankedUnloadInWrongPlace.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized && flankedUnloadInWrongPlace != null)
                flankedUnloadInWrongPlace.OnHigh -= OnUnloadInWrongPlaceDetected;
            base.Dispose();
        }
    }
}
