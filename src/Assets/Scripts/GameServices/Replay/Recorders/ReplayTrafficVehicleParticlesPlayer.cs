/*
 * Replays the dust particle state of a traffic vehicle from recorded entries. The emission flag,
 * start lifetime and active state are applied to the particle system found on the vehicle's
 * graphics descriptor. Play skips any index whose entry equals the last one applied.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleParticlesPlayer : ReplayBasePlayer<ReplayTrafficVehicleParticle>
    {
        private ParticleSystem particles;

        ReplayTrafficVehicleParticle lastStatus = new ReplayTrafficVehicleParticle();

        public override void InitPlayer()
        {
            particles = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>().DustParticleSystem;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);
            if (lastStatus.Equals(data)) return;
            // Remembered so that consecutive identical entries cause no further changes to the
            // particle system.
            lastStatus = data;

            var particleMain = particles.emission;
            particleMain.enabled = data.EmissionEnabled;

            particles.startLifetime = data.StartLifeTime;

            // The whole particle GameObject is toggled as well, not only its emission.
            particles.gameObject.SetActive(data.GoEnabled);
        }
    }
}
