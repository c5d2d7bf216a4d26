/*
 * Reports bad manual gear engagement on each Gear change from the data bus. With the clutch pedal
 * reading under 0.2, engaging first or any negative gear fires the infraction. Engaging second or
 * higher also fires it when engine rpm is outside 55% to 80% of MaxRPM. Automatic gearboxes and
 * gear 0 are ignored, and the component stays disabled. IsInfringing always returns false, so the
 * check exists only as events.
 */
namespace TellaDor.Services.Infraction
{
    using TellaDor.Vehicles;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class WrongGearMXInfraction : InfractionMonobehaviour
    {
        #region Serialized Attributes
        /// <summary>
        /// With the default 2500, the accepted band for gear 2 and above is 1375 to 2000 rpm, both
        /// ends inclusive.
        /// </summary>
        [SerializeField] float MaxRPM = 2500;
        #endregion

        #region Services
        [Inject] protected IDataBusService databus;
        IVehicleService vehicleService;
        #endregion

        #region Components
        IEngine engine;
        IGearbox gearbox;
        #endregion

        #region Attributes
        float clutch;
        int gear;
        #endregion

        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Components are fetched at injection, so the main vehicle's dynamics must exist by
            // then.
            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            gearbox = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            databus.SubscribeOnChangeValue(DataBusKey.Gear, GearChanged);
            _initialized = true;
        }

        void GearChanged(DataBusObject dataBusObject)
        {
            // Checked before the value is read, so gear is never updated for automatic gearboxes.
            if (gearbox.IsAutomatic())
                return;

            gear = (int) dataBusObject.Value;

            // Gear 0 is ignored, so shifting into it never fires.
            if (!_initialized || gear == 0)
                return;

            // The clutch is read from the bus at the moment of the change, not tracked over time.
            clutch = databus.Read<float>(DataBusKey.ClutchPedal);

            if (clutch < 0.2f)
            {
                // For example, clutch 0.1 with gear -1 fires, while clutch 0.5 never fires for any
                // gear.
                if (gear == 1 || gear < 0)
                    FireInfractionEvent();

                if (gear >= 2)
                {
                    // For example, with MaxRPM 2500, engaging third at 2100 rpm fires, and
                    // engaging it at 1800 does not.
                    if (engine.Rpm() < MaxRPM * 0.55f || engine.Rpm() > MaxRPM * 0.80f)
                    {
                        FireInfractionEvent();
                    }
                }
            }
        }

        public override void Dispose()
        {
            if (_initialized)
                databus.UnsubscribeOnChangeValue(DataBusKey.Gear, GearChanged);
            base.Dispose();
        }

        public override bool IsInfringing()
        {
            return false;
        }
    }
}
