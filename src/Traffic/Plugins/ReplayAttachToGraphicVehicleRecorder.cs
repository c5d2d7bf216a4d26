/*
 * Writes the main vehicle's 3D-model instance ID as this recorder's default data. The recorder
 * stays NotReady until the vehicle service is ready. It records nothing per frame and is added
 * only to objects that carry a WindshieldManager.
 */
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Replay
{
    public class ReplayAttachToGraphicVehicleRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID
        {
            get => RecorderID.ATTACH_GRAPHIC_VEHICLE;
        }

        [Inject]
        IVehicleService _vehicleService;

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
        }

        protected override void WriteDefaultData()
        {
            // If the service isn't ready, writing waits for the ready event, so Status stays
            // NotReady until then.
            if (_vehicleService.IsServiceReady)
                DefaultData();
            else
                _vehicleService.OnServiceReady += OnServiceReady;
        }

        void OnServiceReady(IService service)
        {
            // Unsubscribing first keeps a repeated ready event from writing the ID twice.
            _vehicleService.OnServiceReady -= OnServiceReady;
            DefaultData();
        }

        void DefaultData()
        {
            int _vehicleId =  _vehicleService.MainVehicle.Model3D.GetComponent<TellaDor.Services.Registry.RegistrableIdentity>().InstanceID;
            Writer.Write(_vehicleId);
            Status = RecordStatus.Ready;
        }

        protected override void DoRecord()
        { }

        protected override bool HasToRecord()
        {
            return false;
        }

        public override bool ShouldAddRecorder()
        {
            return GetComponent<WindshieldManager>().IsNotNull();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
        }
    }
}
