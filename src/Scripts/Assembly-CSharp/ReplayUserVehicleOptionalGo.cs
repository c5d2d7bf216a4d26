/*
 * Records and replays which optional child objects of a vehicle are active. The recorder writes
 * the object count as a short header. It then writes a list of activeInHierarchy flags each time
 * they differ from the last written list. The player reads that count, then reads an index
 * followed by flag data, repeating until it meets -1. It adds each entry to its timeline and
 * closes the timeline at lastIndex. Play sets each object's active state from the flags for the
 * requested index.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleOptionalGoPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        private int length;
        private OptionalGameObjectsDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<OptionalGameObjectsDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            // The header count must be read first, because each entry is built with that many
            // flags.
            LoadDefaultData(reader);
            int index = reader.ReadInt32();
            while (index != -1)
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(index, data);
                index = reader.ReadInt32();
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            for (int i = 0; i < length; i++)
            {
                // The descriptor must hold at least length objects, in the recorded order. With
                // fewer, the indexing throws an out-of-range error.
                descriptor.optionalGameObjects[i].SetActive(data.Status[i]);
            }
        }
    }

    public class ReplayUserVehicleOptionalGoRecorder : ReplayBaseRecorder
    {
        private OptionalGameObjectsDescriptor descriptor;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_OPTIONALGO; }
        }

        protected override void Init()
        {
            descriptor = GetComponent<OptionalGameObjectsDescriptor>();
            data = CurrentStatus();
            currentData = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)CurrentStatus().Status.Count);
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // The snapshot compared here is cached in currentData, and that is exactly what
            // DoRecord writes next.
            return ! data.Equals(currentData);
        }

        public override bool ShouldAddRecorder() { return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>()); }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            // activeInHierarchy is used, so an object also counts as inactive when any parent is
            // disabled.
            List<bool> status = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(descriptor.optionalGameObjects, go => go.activeInHierarchy));
            return new ReplayMultipleBoolData(status);
        }
    }
}
