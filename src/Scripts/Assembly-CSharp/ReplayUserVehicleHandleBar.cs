/*
 * Records and replays a vehicle handlebar's rotation. The recorder is added only when a
 * HandlebarDescriptor is present. It writes a fresh ReplayTransformData snapshot whenever
 * ReplayUtils reports that the handlebar moved. The player looks up the entry for a playback index
 * and applies its rotation as world euler angles. Neither side writes or reads default header
 * data.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleHandleBar : ReplayBasePlayer<ReplayTransformData>
    {
        private Transform handleBar;
        [Inject] 
        private ISceneReplayService replayService;
        public override void InitPlayer()
        {
            handleBar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        public override void LoadDefaultData(BinaryReader reader) {}

        public override void Play(int index)
        {
            ReplayTransformData data = RecordData.Get(index);
            // Only rotation is applied. Any position in the snapshot is ignored, so the handlebar
            // stays wherever its parent places it.
            handleBar.eulerAngles = data.Rotation;
        }
    }

    public class ReplayUserVehicleMotorBikeRecorder : ReplayBaseRecorder
    {
        private Transform handleBar;
        private ReplayTransformData data;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_HANDLEBAR; }
        }

        protected override void Init()
        {
            handleBar = GetComponent<HandlebarDescriptor>().handlebar;
            data = new ReplayTransformData(handleBar);
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // A new snapshot is taken just before writing, so the entry reflects the handlebar at
            // this frame and not at Init.
            data = new ReplayTransformData(handleBar);
            data.Write(Writer);
        }

        protected override bool HasToRecord() { return ReplayUtils.HasMoved(handleBar); }

        public override bool ShouldAddRecorder() { return ObjectUtil.IsNotNull(GetComponent<HandlebarDescriptor>()); }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            this.MemoryReservationInKiloBytes = 2000;
        }
    }
}
