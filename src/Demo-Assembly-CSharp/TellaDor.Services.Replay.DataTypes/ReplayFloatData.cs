using System.Collections.Generic;
using System.IO;

// The project's replay records of animator float parameters: one value (cyclist turning) or a fixed-size list
// (excavator track speeds).
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayFloatData : ReplayBaseData
    {
        public float Value { get; private set; }

        public ReplayFloatData() { }

        public ReplayFloatData(float value)
        {
            Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayFloatData;
            return ObjectUtil.IsNotNull(other) && MathUtils.AreEquals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }

    public class ReplayMultipleAnimationFloatData : ReplayBaseData
    {
        public List<float> Status { get; private set; }

        public ReplayMultipleAnimationFloatData()
        {
            Status = new List<float>();
        }

        public ReplayMultipleAnimationFloatData(int length)
        {
            Status = new List<float>(length);
            for (int i = 0; i < length; i++)
                Status.Add(0f);
        }

        public ReplayMultipleAnimationFloatData(List<float> status)
        {
            Status = status;
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < Status.Count; i++)
                Status[i] = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < Status.Count; i++)
                writer.Write(Status[i]);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayMultipleAnimationFloatData;
            if (ObjectUtil.IsNull(other) || ObjectUtil.IsNull(other.Status) || ObjectUtil.IsNull(Status) || other.Status.Count != Status.Count)
                return false;
            for (int i = 0; i < Status.Count; i++)
            {
                if (!MathUtils.AreEquals(Status[i], other.Status[i]))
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
            if (ObjectUtil.IsNull(Status))
                return;
            Status.Clear();
        }
    }

    public class ReplayTrafficVehicleParticle : ReplayBaseData
    {
        public bool EmissionEnabled { get; private set; }
        public float StartLifeTime { get; private set; }
        public bool GoEnabled { get; private set; }

        public ReplayTrafficVehicleParticle() { }

        public ReplayTrafficVehicleParticle(bool emissionEnabled, float startLifeTime, bool goEnabled)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            GoEnabled = goEnabled;
        }

        public override void Read(BinaryReader reader)
        {
            EmissionEnabled = reader.ReadBoolean();
            StartLifeTime = reader.ReadSingle();
            GoEnabled = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(EmissionEnabled);
            writer.Write(StartLifeTime);
            writer.Write(GoEnabled);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayTrafficVehicleParticle;
            return ObjectUtil.IsNotNull(other)
                && other.EmissionEnabled == EmissionEnabled
                && MathUtils.AreEquals(other.StartLifeTime, StartLifeTime)
                && other.GoEnabled == GoEnabled;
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
