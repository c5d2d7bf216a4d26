/*
 * Flags moving faster than 5 km/h while the snowplow rotary lights are off. The data bus pushes
 * each change of SnowplowRotaryLights into light. Update turns light and the rigidbody's absolute
 * speed into a boolean and feeds it to a FilteredSignalEdge with zero parameters, whose OnHigh
 * raises the infraction. The component is disabled from injection until Init, so Unity does not
 * call Update before the references exist.
 */
namespace TellaDor.Services.Infraction
{
    using TellaDor.Vehicles;
    using UnityEngine;
    using VehicleDynamics;
    using Zenject;

    public class RotaryLightsInfraction : InfractionMonobehaviour
    {
        #region Services
        [Inject] protected IDataBusService databus;
        IVehicleService vehicleService;
        #endregion
        #region Components

        FilteredSignalEdge flankedRotary;
        UserVehiclePickup userVehicle;
        IVehicleRigidbody vehicleRigidbody;


        #endregion
        #region Attributes
        private bool infraction = false;
        /// <summary>
        /// Starts false, so until the bus reports a change, any speed above 5 km/h counts as
        /// infringing.
        /// </summary>
        bool light = false;
        #endregion

        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabling here stops Unity from calling Update until Init re-enables the component.
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            // Both parameters are zero here, unlike the 0.1 used by several sibling checks.
            flankedRotary = new FilteredSignalEdge(0.0f, 0.0f);

            // This subscription is undone in Dispose, but only when _initialized is set.
            databus.SubscribeOnChangeValue(DataBusKey.SnowplowRotaryLights, RotaryLights);
            enabled = true;

            _initialized = true;
            
            flankedRotary.OnHigh += OnRotaryLights;
        }

        void OnRotaryLights()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;
            
            // Math.Abs makes reversing count too: -6 km/h gives 6 > 5, which is true with the
            // lights off. Exactly 5 km/h does not count because the comparison is strict.
            infraction = !light && Mathf.Abs(vehicleRigidbody.SpeedInKilometersPerHour()) > 5.0f;

            flankedRotary.Update(infraction);
        }
        
        void RotaryLights(DataBusObject dataBusObject)
        {
            // The bus value is cast directly to bool, so this key must carry a boolean.
            light = (bool) dataBusObject.Value;
        }

        public override bool IsInfringing()
        {
            return (flankedRotary != null) && flankedRotary.RawSignal;
        }
        
        public override void Dispose()
        {
            if (_initialized)
                databus.UnsubscribeOnChangeValue(DataBusKey.SnowplowRotaryLights, RotaryLights);

            base.Dispose();
        }
    }
}
