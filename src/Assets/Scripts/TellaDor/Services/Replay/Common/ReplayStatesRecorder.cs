using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;

// The project's recorders and players of a fixed list of on/off states (objects shown, particle systems playing,
// mirrors rendering...): the count is written once as default data, then the whole list each time one changes.
namespace TellaDor.Services.Replay
{
    public abstract class ReplayStatesRecorder : ReplayBaseRecorder
    {
        private ReplayMultipleBoolData recorded;
        private ReplayMultipleBoolData current;

        protected abstract List<bool> CurrentStates();

        protected override void Init()
        {
            current = new ReplayMultipleBoolData(CurrentStates());
            recorded = current;
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)current.Status.Count);
        }

        protected override void DoRecord()
        {
            recorded = current;
            recorded.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            current = new ReplayMultipleBoolData(CurrentStates());
            return !recorded.Equals(current);
        }
    }

    public abstract class ReplayStatesPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        private int length;

        protected abstract void ApplyStates(List<bool> states);

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ApplyStates(RecordData.Get(index).Status);
        }
    }
}
