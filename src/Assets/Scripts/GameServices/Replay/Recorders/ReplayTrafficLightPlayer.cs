using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

// Plays back ReplayTrafficLightRecorder: the number of lights is the default data, then each frame the state of
// every light (id, light on, timer, barrier rotation), applied to the scene's light of that id as the traffic
// service applies a light received from the network.
namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightPlayer : ReplayBasePlayer<ReplayMultipleTrafficLightData>
    {
        private int length;
        private Dictionary<int, LogicTrafficLight> lights = new Dictionary<int, LogicTrafficLight>();
        private ReplayMultipleTrafficLightData lastData;

        public override void InitPlayer()
        {
            foreach (LogicTrafficLight light in FindObjectsOfType<LogicTrafficLight>().Where(tl => ObjectUtil.IsNotNull(tl.greenLight)))
                lights[light._id] = light;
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
                ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleTrafficLightData data = RecordData.Get(index);
            if (ReferenceEquals(data, lastData))
                return;
            lastData = data;

            foreach (ReplayTrafficLightData light in data.Lights)
            {
                LogicTrafficLight trafficLight;
                if (lights.TryGetValue(light.Id, out trafficLight))
                    trafficLight.SetTrafficLightOn(light.LightType, light.CurrentTime, light.RotX);
            }
        }
    }
}
