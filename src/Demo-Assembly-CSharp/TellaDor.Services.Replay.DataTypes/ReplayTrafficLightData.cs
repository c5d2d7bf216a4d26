using System.Collections.Generic;
using System.IO;

// The project's replay record of the traffic lights: per light its id, the light on, its timer and its barrier's
// rotation; the whole set is written in the recorder's order (count written once as default data).
namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficLightData : ReplayBaseData
    {
        public TSTrafficLight.LightType LightType { get; set; }
        public int Id { get; private set; }
        public int CurrentTime { get; set; }
        public int RotX { get; set; }

        public ReplayTrafficLightData() { }

        public ReplayTrafficLightData(TSTrafficLight.LightType lightType, int id, int currentTime, int rotX)
        {
            LightType = lightType;
            Id = id;
            CurrentTime = currentTime;
            RotX = rotX;
        }

        public override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            LightType = (TSTrafficLight.LightType)reader.ReadInt32();
            CurrentTime = reader.ReadInt32();
            RotX = reader.ReadInt32();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write((int)LightType);
            writer.Write(CurrentTime);
            writer.Write(RotX);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayTrafficLightData;
            return ObjectUtil.IsNotNull(other) && other.Id == Id && other.LightType == LightType
                && other.CurrentTime == CurrentTime && other.RotX == RotX;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }

    public class ReplayMultipleTrafficLightData : ReplayBaseData
    {
        public List<ReplayTrafficLightData> Lights { get; private set; }

        public ReplayMultipleTrafficLightData()
        {
            Lights = new List<ReplayTrafficLightData>();
        }

        public ReplayMultipleTrafficLightData(int length)
        {
            Lights = new List<ReplayTrafficLightData>(length);
            for (int i = 0; i < length; i++)
                Lights.Add(new ReplayTrafficLightData());
        }

        public ReplayMultipleTrafficLightData(List<ReplayTrafficLightData> lights)
        {
            Lights = lights;
        }

        public override void Read(BinaryReader reader)
        {
            foreach (ReplayTrafficLightData light in Lights)
                light.Read(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTrafficLightData light in Lights)
                light.Write(writer);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReplayMultipleTrafficLightData;
            if (ObjectUtil.IsNull(other) || other.Lights.Count != Lights.Count)
                return false;
            for (int i = 0; i < Lights.Count; i++)
            {
                if (!Lights[i].Equals(other.Lights[i]))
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
            if (ObjectUtil.IsNull(Lights))
                return;
            Lights.Clear();
        }
    }
}
