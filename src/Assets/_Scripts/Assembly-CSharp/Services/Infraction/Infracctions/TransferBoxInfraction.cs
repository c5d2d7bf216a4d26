/*
 * Flags moving the transfer box between FourH or TwoH on one side and FourL on the other while
 * faster than 10 km/h. Each Transfer change on the data bus goes to TransferPosition. It compares
 * the previous state ts with the new one, fires the infraction directly on a crossing above that
 * speed and remembers the new state. It also sets infraction, which the next Update feeds into a
 * FilteredSignalEdge and then clears, so the edge sees a single-frame pulse per offense.
 */
namespace TellaDor.Services.Infraction
{
    using TellaDor.Vehicles;
    using VehicleDynamics;
    using Zenject;

    public class TransferBoxInfraction : InfractionMonobehaviour
    {
        #region Services
        [Inject] protected IDataBusService databus;
        IVehicleService vehicleService;
        #endregion

        #region Components

        FilteredSignalEdge flankedTraction;
        UserVehiclePickup userVehicle;
        IVehicleRigidbody vehicleRigidbody;


        #endregion

        #region Attributes
        /// <summary>
        /// ts starts at the enum default, so the first reported state is compared against that
        /// default.
        /// </summary>
        private TransferState ts, tsCurrent;
        private bool infraction = false;
        #endregion

        #region Injections
        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            enabled = false;
        }
        #endregion

        public override void Init()
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            // No OnHigh handler is attached: this edge only backs IsInfringing, because the event
            // is fired directly in TransferPosition.
            flankedTraction = new FilteredSignalEdge(0.0f, 0.0f);

            databus.SubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            enabled = true;
            _initialized = true;

        }

        void Update()
        {
            // There is no _initialized guard here; the check relies on the component staying
            // disabled until Init builds the edge.
            flankedTraction.Update(infraction);

            // Cleared right after feeding, so a true value reaches the edge for one Update only.
            infraction = false;
        }

        void TransferPosition(DataBusObject dataBusObject)
        {
            // A change arriving before _initialized is set is dropped and does not update ts.
            if (!_initialized)
                return;
            
            // The value is cast directly, so this key must carry a TransferState.
            tsCurrent = (TransferState) dataBusObject.Value;
            // Changes between FourH and TwoH, and changes from any other state, fire nothing, but
            // ts is still updated. For example, ts FourH with a new FourL at 15 km/h sets
            // infraction and fires, while at 8 km/h nothing fires.
            switch (ts)
            {
                case TransferState.FourH:
                case TransferState.TwoH:
                    switch (tsCurrent)
                    {
                        case TransferState.FourL:
                            infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 10;
                            if (infraction)
                                FireInfractionEvent();
                            break;
                    }

                    break;

                case TransferState.FourL:
                    switch (tsCurrent)
                    {
                        case TransferState.FourH:
                        case TransferState.TwoH:
                            infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 10;
                            if (infraction)
                                FireInfractionEvent();
                            break;
                    }

                    break;
            }

            // Stored last, so the next change is compared against this one.
            ts = tsCurrent;
        }

        public override bool IsInfringing()
        {
            return (flankedTraction != null) && flankedTraction.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                databus.UnsubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            base.Dispose();
        }
    }
}
