/*
 * Records and replays the position and world rotation of every wheel transform of a vehicle. Both
 * sides collect transforms from WheelsDescriptor.GetAllTransformWheels in its order, which ties
 * recorded slot i to wheel i. The recorder writes the wheel count as a short header. It then
 * writes a full snapshot of all wheels whenever ReplayUtils reports that any wheel moved. The
 * player reads the count, then loads index and data pairs until a -1 index. It finishes the
 * timeline at lastIndex and, on Play, copies each stored position and rotation back.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleWheelPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        [Inject]
        private ISceneReplayService replayService;
        private List<Transform> axles = new List<Transform>();
        private int length;

        public override void InitPlayer()
        {
            WheelsDescriptor wheelsDescriptor = GetComponent<WheelsDescriptor>();
            foreach (var transformWheel in wheelsDescriptor.GetAllTransformWheels())
            {
                axles.Add(transformWheel);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            
            // Each entry is an int index followed by length transforms, and an index of -1 ends
            // the list.
            int index = reader.ReadInt32();
            
            while (index != -1)
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
                index = reader.ReadInt32();
            }
            
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData data = RecordData.Get(index);
            // length comes from the recording, not from axles, so a replay object with fewer
            // wheels than were recorded would throw.
            for (int i = 0; i < length; i++)
            {
                axles[i].position = data.Transforms[i].Position;
                axles[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        protected override void DoDestroy()
        {
            // Clearing and dropping the list releases the transform references when the player is
            // destroyed.
            axles.Clear();
            axles = null;
        }
    }

    public class ReplayUserVehicleWheelRecorder : ReplayBaseRecorder
    {
        private List<Transform> axles = new List<Transform>();
        private ReplayMultipleTransformData data;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_WHEELS; }
        }

        protected override void Init()
        {
            WheelsDescriptor wheelsDescriptor = GetComponent<WheelsDescriptor>();
            foreach (var transformWheel in wheelsDescriptor.GetAllTransformWheels())
            {
                axles.Add(transformWheel);
            }
            data = new ReplayMultipleTransformData(axles);
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)axles.Count);
        }

        protected override void DoRecord()
        {
            // The whole set is rewritten even if only one wheel moved, because each entry holds
            // one transform per wheel.
            data = new ReplayMultipleTransformData(axles);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(axles);
        }

        public override bool ShouldAddRecorder()
        {
            // Uses Unity's bool conversion of a component, which is true only when a
            // WheelsDescriptor exists and is not destroyed.
            return (bool)GetComponent<WheelsDescriptor>();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 2;
            MemoryReservationInKiloBytes = 2500;
        }
    }
}
