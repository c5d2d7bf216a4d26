/*
 * Records a vehicle animator's turning coefficient, but only when it changes. It applies to
 * objects with a traffic vehicle graphics descriptor whose names contain "Cyclist" or "Vespa" and
 * do not contain "Crossing". Init caches the starting value, HasToRecord compares the cache with
 * the live value, and DoRecord refreshes the cache before writing. Because of this, each
 * comparison is made against the last value written.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayCyclistAnimationRecorder : ReplayBaseRecorder {
        private JALTALORTrafficVehicleGraphicsDescriptor descriptor;
        
        private ReplayFloatData currentStatus;
        
        public override RecorderID ID {
            get {
                return RecorderID.CYCLIST_ANIMATION;
            }
        }
        
        protected override void Init() {
            descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(descriptor.VehicleAnimator);
            
            currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData() {}

        protected override void DoRecord() {
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord() {
            // Equality is decided by MathUtils.AreEquals, not by exact float comparison.
            return !MathUtils.AreEquals(currentStatus.Value, GetAnimatorValue());
        }

        public override bool ShouldAddRecorder() {
            if(ObjectUtil.IsNull(GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>())) return false;
            // The name checks are case-sensitive substring matches; for example, "CyclistCrossing"
            // is rejected.
            return (gameObject.name.Contains("Cyclist") || gameObject.name.Contains("Vespa")) && !gameObject.name.Contains("Crossing");
        }

        private ReplayFloatData GetAnimatorStatus() {
            return new ReplayFloatData(GetAnimatorValue());
        }

        private float GetAnimatorValue() {
            // A missing animator reads as 0. If the cache also holds 0, no change is seen and
            // nothing is recorded.
            return ObjectUtil.IsNull(descriptor.VehicleAnimator) ?  0 : descriptor.VehicleAnimator.GetFloat(ReplayCyclistUtils.TurningCoefId);
        }

        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 8;
        }
    }
}
