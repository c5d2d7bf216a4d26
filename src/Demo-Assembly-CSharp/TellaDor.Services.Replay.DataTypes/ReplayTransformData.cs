using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The project's replay record of transforms: a world position and euler rotation, and a fixed-size list of them
// (wheels, doors, bellows, machinery parts); each written as six floats.
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTransformData : ReplayBaseData
    {
        public Vector3 Position { get; private set; }
        public Vector3 Rotation { get; private set; }

        public ReplayTransformData()
        {
        }

        public ReplayTransformData(Transform transform)
            : this(transform.position, transform.eulerAngles)
        {
        }

        public ReplayTransformData(Vector3 position, Vector3 rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public override void Read(BinaryReader reader)
        {
            Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            Rotation = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Position.x);
            writer.Write(Position.y);
            writer.Write(Position.z);
            writer.Write(Rotation.x);
            writer.Write(Rotation.y);
            writer.Write(Rotation.z);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayTransformData;
            if (ObjectUtil.IsNull(other))
                return false;

            return MathUtils.AreEquals(Position.x, other.Position.x)
                && MathUtils.AreEquals(Position.y, other.Position.y)
                && MathUtils.AreEquals(Position.z, other.Position.z)
                && MathUtils.AreEquals(Rotation.x, other.Rotation.x)
                && MathUtils.AreEquals(Rotation.y, other.Rotation.y)
                && MathUtils.AreEquals(Rotation.z, other.Rotation.z);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }

    public class ReplayMultipleTransformData : ReplayBaseData
    {
        public List<ReplayTransformData> Transforms { get; private set; }

        public ReplayMultipleTransformData()
        {
            Transforms = new List<ReplayTransformData>();
        }

        public ReplayMultipleTransformData(int length)
        {
            Transforms = new List<ReplayTransformData>(length);
            for (int i = 0; i < length; i++)
                Transforms.Add(new ReplayTransformData());
        }

        public ReplayMultipleTransformData(List<Transform> transforms)
        {
            Transforms = new List<ReplayTransformData>(transforms.Count);
            foreach (Transform transform in transforms)
                Transforms.Add(new ReplayTransformData(transform));
        }

        public ReplayMultipleTransformData(Vector3 position, Vector3 rotation, int length)
        {
            Transforms = new List<ReplayTransformData>(length);
            for (int i = 0; i < length; i++)
                Transforms.Add(new ReplayTransformData(position, rotation));
        }

        public override void Read(BinaryReader reader)
        {
            foreach (ReplayTransformData transform in Transforms)
                transform.Read(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTransformData transform in Transforms)
                transform.Write(writer);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayMultipleTransformData;
            if (ObjectUtil.IsNull(other) || other.Transforms.Count != Transforms.Count)
                return false;

            for (int i = 0; i < Transforms.Count; i++)
            {
                if (!Transforms[i].Equals(other.Transforms[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            if (ObjectUtil.IsNull(Transforms))
                return;
            Transforms.Clear();
        }
    }
}
