/*
 * Records which groups of vehicle lights are on. Each sample is a list of eleven flags, one per
 * light group in a fixed order, and a group counts as on if any of its lights is enabled. The
 * recorder stays NotReady until the lights controller reports ready. It then writes the vehicle's
 * instance ID and the flag count as its header and becomes Ready. After that, a sample is written
 * only when the flags differ from the last written ones, with Rate set to 8.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleLightsRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleLightsController vehicleLights;
        
        private VehicleLightsDescriptor descriptor;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_LIGHTS;

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
            descriptor = GetComponent<VehicleLightsDescriptor>();

            // Both snapshots start equal, so nothing is recorded until a light actually changes.
            data = CurrentStatus();
            currentData = CurrentStatus();

            if (vehicleLights.IsReady) DefaultData();
            else vehicleLights.OnReady += OnVehicleLightsReady;
        }

        private void OnVehicleLightsReady()
        {
            // Unsubscribing first stops the header from being written again if OnReady fires a
            // second time.
            vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            var vehicleId = descriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID;
            Writer.Write(vehicleId);
            // The count comes from a fresh status list, which CurrentStatus always fills with
            // eleven entries.
            Writer.Write((short)CurrentStatus().Status.Count);
            Status = RecordStatus.Ready;
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // The new snapshot is cached in currentData, so DoRecord writes exactly the list
            // compared here and then adopts it as the new baseline.
            return !data.Equals(currentData);
        }

        public override bool ShouldAddRecorder() { return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()); }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            // The order of these entries fixes each flag's position in every sample. Reordering or
            // inserting a group changes what a position means in saved data.
            List<bool> status = new List<bool>();
            status.Add(CurrentLightStatus(descriptor.PositionLights));
            status.Add(CurrentLightStatus(descriptor.BeamLights));
            status.Add(CurrentLightStatus(descriptor.FullBeamLights));
            status.Add(CurrentLightStatus(descriptor.RearFogLights));
            status.Add(CurrentLightStatus(descriptor.FrontFogLights));
            status.Add(CurrentLightStatus(descriptor.LeftBlinkerLights));
            status.Add(CurrentLightStatus(descriptor.RightBlinkerLights));
            status.Add(CurrentLightStatus(descriptor.RearGearLights));
            status.Add(CurrentLightStatus(descriptor.BrakeLights));
            status.Add(CurrentLightStatus(descriptor.RearEmergencyLights));
            status.Add(CurrentLightStatus(descriptor.RotatingLights));
            return new ReplayMultipleBoolData(status);
        }

        private bool CurrentLightStatus(Light[] lights)
        {
            for (int j = 0; j < lights.Length; j++)
            {
                // One enabled light is enough. An empty array yields false.
                if (lights[j].enabled) return true;
            }

            return false;
        }
    }
}
