/*
 * Records and replays which skin a vehicle mesh wears. The recorder is added only when the
 * descriptor has at least one skin. It writes the current skin id as ReplayEnumData whenever that
 * id differs from the last written value, and writes 0 if no skin is set. The player applies the
 * stored id through SetSkinById only when it differs from the current skin.
 */
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayVehicleSkinPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private VehicleMeshDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader) { /* Nothing to do */ }

        public override void Play(int index)
        {
            ReplayEnumData data = RecordData.Get(index);
            // Comparing first avoids reapplying the same skin on every frame.
            if ((short)descriptor.CurrentSkin.id == data.Value) return;
            descriptor.SetSkinById((VehicleMeshDescriptor.Skin.Id)(data.Value));
        }
    }

    public class ReplayVehicleSkinRecorder : ReplayBaseRecorder
    {
        private VehicleMeshDescriptor descriptor;
        private ReplayEnumData data;

        public override RecorderID ID
        {
            get { return RecorderID.VEHICLE_SKIN; }
        }

        protected override void Init()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            // A default-constructed value is the first baseline. Any current skin whose id differs
            // from it is recorded on the first check.
            data = new ReplayEnumData();
        }

        protected override void WriteDefaultData() { /* Nothing to do */ }

        protected override void DoRecord()
        {
            data = new ReplayEnumData(ObjectUtil.IsNotNull(descriptor.CurrentSkin)?(int)descriptor.CurrentSkin.id : 0);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Ids are compared as short, the same way the player compares them.
            return ObjectUtil.IsNotNull(descriptor.CurrentSkin) && (short)descriptor.CurrentSkin.id != data.Value;
        }

        public override bool ShouldAddRecorder()
        {
            var vehicleMeshDescriptor = GetComponent<VehicleMeshDescriptor>();
            return ObjectUtil.IsNotNull(vehicleMeshDescriptor) && vehicleMeshDescriptor.skins.Count > 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
