using System.Collections.Generic;
using TellaDor.Services.Registry;
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

// Records which replay objects are the user vehicles' graphics (their Model3D), written once as default data: the
// count and each one's replay instance id, read back by ReplayGraphicVehiclePlayer into ISceneReplayService.GraphicVehicles.
namespace TellaDor.Services.Replay
{
    public class ReplayGraphicVehicleRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleService vehicleService;

        public override RecorderID ID => RecorderID.GRAPHIC_VEHICLE;

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
        }

        protected override void WriteDefaultData()
        {
            if (vehicleService.IsServiceReady)
                WriteGraphicVehicles();
            else
                vehicleService.OnServiceReady += OnServiceReady;
        }

        private void OnServiceReady(IService service)
        {
            vehicleService.OnServiceReady -= OnServiceReady;
            WriteGraphicVehicles();
        }

        private void WriteGraphicVehicles()
        {
            List<int> ids = new List<int>();
            foreach (IUserVehicle vehicle in vehicleService)
            {
                RegistrableIdentity identity = ObjectUtil.IsNull(vehicle.Model3D) ? null : vehicle.Model3D.GetComponent<RegistrableIdentity>();
                if (ObjectUtil.IsNotNull(identity))
                    ids.Add(identity.InstanceID);
            }
            Writer.Write(ids.Count);
            foreach (int id in ids)
                Writer.Write(id);
            Status = RecordStatus.Ready;
        }

        protected override void DoRecord() { }

        protected override bool HasToRecord()
        {
            return false;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
        }
    }
}
