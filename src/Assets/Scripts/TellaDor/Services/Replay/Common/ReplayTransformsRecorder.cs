using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

// The project's recorders and players of a fixed list of moving parts (blades, cylinders, ramps): the count is
// written once as default data, then every part's position and rotation each time one of them moves.
namespace TellaDor.Services.Replay
{
    public abstract class ReplayTransformsRecorder : ReplayBaseRecorder
    {
        private List<Transform> parts = new List<Transform>();

        protected abstract List<Transform> Parts();

        protected override void Init()
        {
            parts = Parts();
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)parts.Count);
        }

        protected override void DoRecord()
        {
            new ReplayMultipleTransformData(parts).Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(parts);
        }
    }

    public abstract class ReplayTransformsPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private int length;
        private List<Transform> parts = new List<Transform>();

        protected abstract List<Transform> Parts();

        public override void InitPlayer()
        {
            parts = Parts();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            List<ReplayTransformData> transforms = RecordData.Get(index).Transforms;
            for (int i = 0; i < transforms.Count && i < parts.Count; i++)
            {
                if (parts[i] == null)
                    continue;
                parts[i].position = transforms[i].Position;
                parts[i].eulerAngles = transforms[i].Rotation;
            }
        }
    }
}
