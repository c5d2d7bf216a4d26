/*
 * Records the state of every traffic light in the scene as one combined entry per recorded frame.
 * Init collects the lights that have a green light assigned and builds one data entry per light.
 * Each entry goes into an ordered list, which is what gets written, and into a map keyed by the
 * light's _id, which is used for comparisons. A frame is recorded only when some light's active
 * light or timer differs from its stored entry. Before writing, UpdateStatus refreshes every entry
 * from the live lights.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficLightRecorder : ReplayBaseRecorder
    {
        private List<LogicTrafficLight> allTrafficLights = new List<LogicTrafficLight>();
        private List<ReplayTrafficLightData> currentStatus = new List<ReplayTrafficLightData>();

        private Dictionary<int, ReplayTrafficLightData> lightsMap = new Dictionary<int, ReplayTrafficLightData>();

        public override RecorderID ID => RecorderID.TRAFFIC_LIGHTS;

        protected override void Init()
        {
            // Lights whose greenLight is null are left out entirely, so they never appear in the
            // count or in any record.
            allTrafficLights = FindObjectsOfType<LogicTrafficLight>().Where(tl => ObjectUtil.IsNotNull(tl.greenLight))
                .ToList();
            foreach (var tl in allTrafficLights)
            {
                var light = new ReplayTrafficLightData(tl.LightOn(), tl._id, (int) tl.currentTime,
                    (int) tl.barrier.transform.localRotation.eulerAngles.x);
                currentStatus.Add(light);
                // Dictionary.Add throws if two lights share the same _id, so ids must be unique
                // within the scene.
                lightsMap.Add(tl._id, light);
            }
        }

        protected override void WriteDefaultData()
        {
            // The light count is written once as a short, so each later record can be read as that
            // many entries in list order.
            Writer.Write((short) currentStatus.Count);
        }

        protected override void DoRecord()
        {
            UpdateStatus();
            var lightsData = new ReplayMultipleTrafficLightData(currentStatus);
            lightsData.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Barrier rotation is not checked here, so a barrier that moves while both light and
            // timer stay the same produces no new record.
            return AnyLightHasChanged() || AnyLightTimeHasChanged();
        }

        private bool AnyLightHasChanged()
        {
            foreach (var tl in allTrafficLights)
            {
                var lastStatus = lightsMap[tl._id];
                if (tl.LightOn() != lastStatus.LightType)
                {
                    return true;
                }
            }

            return false;
        }

        private bool AnyLightTimeHasChanged()
        {
            foreach (var tl in allTrafficLights)
            {
                var lastStatus = lightsMap[tl._id];
                if (tl.currentTime != lastStatus.CurrentTime)
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateStatus()
        {
            foreach (var tl in allTrafficLights)
            {
                // Entries are found through the map by _id, while DoRecord writes the
                // currentStatus list built in the same order during Init.
                var lastStatus = lightsMap[tl._id];
                lastStatus.LightType = tl.LightOn();
                lastStatus.CurrentTime = (int) tl.currentTime;
                lastStatus.RotX = (int) tl.barrier.transform.localRotation.eulerAngles.x;
            }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Set after the base defaults so this value replaces whatever the base assigns.
            Rate = 8;
        }
    }
}
