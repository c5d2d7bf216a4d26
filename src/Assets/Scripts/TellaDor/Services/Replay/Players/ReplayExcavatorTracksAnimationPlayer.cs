/*
 * Replays the excavator track animation by feeding recorded speeds to the left and right track
 * Animators. LoadData reads a per-record float count and then the records. Play sets each
 * animator's Speed parameter only when the record differs from the last one. Pause and Unpause
 * stop and resume the animators.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayExcavatorTracksAnimationPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData> {
        private TracksDescriptor _descriptor;
        private ReplayMultipleAnimationFloatData _lastData;
        private int _length;

        public override void InitPlayer() {
            _descriptor = GetComponent<TracksDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.rightTrack);

            // An empty starting value gives the first comparison in Play an object to compare
            // against.
            _lastData = new ReplayMultipleAnimationFloatData();
        }

        public override void Play(int index) {
            ReplayMultipleAnimationFloatData replayFloatData = RecordData.Get(index);

            if (replayFloatData.Equals(_lastData)) return;

            _lastData = replayFloatData;
            // Slot 0 drives the left track and slot 1 the right, so each record needs at least two
            // floats.
            _descriptor.leftTrack.SetFloat("Speed", replayFloatData.Status[0]);
            _descriptor.rightTrack.SetFloat("Speed", replayFloatData.Status[1]);
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        public override void Pause() {
            // Disabling the Animator components halts their playback while the replay is paused.
            _descriptor.leftTrack.enabled = false;
            _descriptor.rightTrack.enabled = false;
        }

        public override void Unpause() {
            _descriptor.leftTrack.enabled = true;
            _descriptor.rightTrack.enabled = true;
        }
        
        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);
            for (int record = reader.ReadInt32(); record != -1; record = reader.ReadInt32()) {
                var replayData = new ReplayMultipleAnimationFloatData(_length);
                replayData.Read(reader);

                RecordData.Add(record, replayData);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy() {
            base.DoDestroy();
            _lastData?.Clear();
            _lastData = null;
        }
    }
}
