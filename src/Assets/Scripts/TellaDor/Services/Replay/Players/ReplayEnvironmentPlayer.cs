/*
 * Replays weather and time-of-day changes through IEnvironmentService. LoadData reads environment
 * records until a -1 index. Play pushes a record's daytime, weather, intensity, wind and event
 * modifiers into the service, and skips a record equal to the one last applied.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using EnvironmentParams = TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.Replay {
    public class ReplayEnvironmentPlayer : ReplayBasePlayer<ReplayEnvironmentData> {
        [Zenject.Inject]
        private IEnvironmentService environmentService;

        private ReplayEnvironmentData previousReplayPreset;
        
        public override void InitPlayer() {}

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void LoadData(BinaryReader reader, int lastIndex) {
            // Also resets the last applied record; every record read below is built from this
            // fresh instance.
            previousReplayPreset = new ReplayEnvironmentData();
            
            for (int record = reader.ReadInt32(); record != -1; record = reader.ReadInt32()) {
                var replayData = new ReplayEnvironmentData(previousReplayPreset);
                replayData.Read(reader);

                RecordData.Add(record, replayData);
            }
            
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index) {
            ReplayEnvironmentData data = RecordData.Get(index);
            
            // A null record, or a repeat of the last applied one, changes nothing, so the service
            // is not pushed the same values every frame.
            if (ObjectUtil.IsNull(data) || IsFrameEquals(data)) return;

            environmentService.SetModifier(data.Daytime);
            environmentService.SetModifier(data.Weather);
            
            environmentService.SetIntensity(data.Intensity);
            environmentService.SetWindIntensity(data.IntensityWind);
            environmentService.SetWindDirection(data.DirectionWind);

            // SetModifier is called only for modifiers whose recorded on/off state differs from
            // whether the live configuration lists them among its current events.
            foreach (KeyValuePair<EnvironmentParams.TModifier, bool> pairBoolModifier in data.CurrentModifierEventsState) {
                if (environmentService.EnvironmentConfig.CurrentModifierEvents.Contains(pairBoolModifier.Key) != pairBoolModifier.Value)
                    environmentService.SetModifier(pairBoolModifier.Key);
            }

            previousReplayPreset = data;
        }

        private bool IsFrameEquals(ReplayEnvironmentData preset) {
            return ObjectUtil.IsNotNull(previousReplayPreset) && previousReplayPreset.Equals(preset);
        }
    }
}
