/*
 * Records a traffic vehicle's dust particle state, meaning emission enabled, start lifetime and
 * active-in-hierarchy, only when it changes. HasToRecord samples the live state into currentStatus
 * and compares it with status, the last written value. DoRecord then writes that sampled value and
 * makes it the new baseline, so it relies on the sample taken by the preceding HasToRecord. Both
 * fields start from the state at Init, so an unchanged system writes nothing.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesRecorder : ReplayBaseRecorder
    {
        private ReplayTrafficVehicleParticle status;
        private ReplayTrafficVehicleParticle currentStatus;
        private ParticleSystem particles;

        public override RecorderID ID => RecorderID.TRAFFICVEHICLE_PARTICLES;

        protected override void Init()
        {
            // Init dereferences the descriptor and its dust system, which ShouldAddRecorder checks
            // for null first.
            particles = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
            status = GetCurrentStatus();
            currentStatus = GetCurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = GetCurrentStatus();
            return !currentStatus.Equals(status);
        }

        private ReplayTrafficVehicleParticle GetCurrentStatus()
        {
            // Uses activeInHierarchy, so a parent being disabled also counts as a change.
            return new ReplayTrafficVehicleParticle(particles.emission.enabled, particles.startLifetime, particles.gameObject.activeInHierarchy);
        }

        public override bool ShouldAddRecorder()
        {
            var descriptor = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            // Both the descriptor and its DustParticleSystem must exist, because Init and
            // GetCurrentStatus use them without further checks.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.DustParticleSystem);
        }
    }
}
