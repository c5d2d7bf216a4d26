using System.IO;
using UnityEngine;

// The project's replay record of a local rotation (traffic vehicle wheels), written as four floats.
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayRotationData : ReplayBaseData
    {
        public Quaternion Rotation { get; private set; }

        public ReplayRotationData()
        {
            Rotation = Quaternion.identity;
        }

        public ReplayRotationData(Transform transform)
        {
            Rotation = transform.localRotation;
        }

        public override void Read(BinaryReader reader)
        {
            Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Rotation.x);
            writer.Write(Rotation.y);
            writer.Write(Rotation.z);
            writer.Write(Rotation.w);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayRotationData;
            return ObjectUtil.IsNotNull(other) && Rotation.Equals(other.Rotation);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
