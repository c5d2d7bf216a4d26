/*
 * Records the Speed parameter of an excavator's left and right track animators as a two-value list
 * whenever the readings change. Init caches the speeds. WriteDefaultData writes how many values
 * each record holds. DoRecord refreshes the cache and writes it, and HasToRecord compares the
 * cache with fresh readings.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayExcavatorTracksAnimationRecorder : ReplayBaseRecorder {
        private TracksDescriptor _descriptor;
        
        private ReplayMultipleAnimationFloatData _currentStatus;
        
        public override RecorderID ID {
            get {
                return RecorderID.EXCAVATOR_TRACKS;
            }
        }
        
        protected override void WriteDefaultData() {
            // This writes the value count as a short, which is 2 here. It dereferences
            // _currentStatus, so it depends on Init having set it.
            Writer.Write((short)_currentStatus.Status.Count);
        }
        
        protected override void Init() {
            _descriptor = GetComponent<TracksDescriptor>();
            
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.rightTrack);
            
            _currentStatus = GetTracksAnimatorSpeeds();
        }

        protected override void DoRecord() {
            _currentStatus = GetTracksAnimatorSpeeds();
            _currentStatus.Write(Writer);
        }

        protected override bool HasToRecord() {
            // Change detection relies on the Equals of ReplayMultipleAnimationFloatData.
            return !(_currentStatus.Equals(GetTracksAnimatorSpeeds()));
        }

        public override bool ShouldAddRecorder() {
            return ObjectUtil.IsNotNull(GetComponent<TracksDescriptor>());
        }

        private ReplayMultipleAnimationFloatData GetTracksAnimatorSpeeds() {
            List<float> trackSpeeds = new List<float>(2);
            // Index 0 holds the left track and index 1 the right, which fixes the order of values
            // in every record.
            trackSpeeds.Insert(0, _descriptor.leftTrack.GetFloat("Speed"));
            trackSpeeds.Insert(1, _descriptor.rightTrack.GetFloat("Speed"));

            return new ReplayMultipleAnimationFloatData(trackSpeeds);
        }

        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 4;
        }

        protected override void Dispose() {
            base.Dispose();
            // After the base cleanup, the cached list is cleared and released.
            _currentStatus?.Clear();
            _currentStatus = null;
        }
    }
}
