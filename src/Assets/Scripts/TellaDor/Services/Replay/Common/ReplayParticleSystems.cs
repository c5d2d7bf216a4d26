using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Replay of particle systems: whether each particle system of an object plays (traffic vehicles have their own
// particles recorder), and whether each snowplow sprinkler (BladeParticleSystem) is shown.
namespace TellaDor.Services.Replay
{
    internal static class ReplayParticleSystems
    {
        internal static List<ParticleSystem> Systems(GameObject go)
        {
            return go.GetComponentsInChildren<ParticleSystem>(true).ToList();
        }

        internal static List<GameObject> Sprinklers(GameObject go)
        {
            return go.GetComponentsInChildren<BladeParticleSystem>(true)
                .Where(b => b.particleSystemGO != null).Select(b => b.particleSystemGO).ToList();
        }
    }

    public class ReplayParticleSystemRecorder : ReplayStatesRecorder
    {
        private List<ParticleSystem> systems;

        public override RecorderID ID => RecorderID.PARTICLE_SYSTEM;

        protected override List<bool> CurrentStates()
        {
            if (systems == null)
                systems = ReplayParticleSystems.Systems(gameObject);
            return systems.Select(ps => ps != null && ps.isPlaying).ToList();
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNull(GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>())
                && ObjectUtil.IsNull(GetComponentInChildren<BladeParticleSystem>(true))
                && ReplayParticleSystems.Systems(gameObject).Count > 0;
        }
    }

    public class ReplayParticleSystemPlayer : ReplayStatesPlayer
    {
        private List<ParticleSystem> systems;

        public override void InitPlayer()
        {
            systems = ReplayParticleSystems.Systems(gameObject);
        }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < systems.Count; i++)
            {
                ParticleSystem ps = systems[i];
                if (ps == null || ps.isPlaying == states[i])
                    continue;
                if (states[i])
                    ps.Play();
                else
                    ps.Stop();
            }
        }
    }

    public class ReplaySnowplowParticleSystemRecorder : ReplayStatesRecorder
    {
        private List<GameObject> sprinklers;

        public override RecorderID ID => RecorderID.SNOWPLOW_SPRINKLER_PARTICLES;

        protected override List<bool> CurrentStates()
        {
            if (sprinklers == null)
                sprinklers = ReplayParticleSystems.Sprinklers(gameObject);
            return sprinklers.Select(go => go != null && go.activeSelf).ToList();
        }

        public override bool ShouldAddRecorder()
        {
            return ReplayParticleSystems.Sprinklers(gameObject).Count > 0;
        }
    }

    public class ReplaySnowplowParticleSystemPlayer : ReplayStatesPlayer
    {
        private List<GameObject> sprinklers;

        public override void InitPlayer()
        {
            sprinklers = ReplayParticleSystems.Sprinklers(gameObject);
        }

        protected override void ApplyStates(List<bool> states)
        {
            for (int i = 0; i < states.Count && i < sprinklers.Count; i++)
            {
                if (sprinklers[i] != null)
                    sprinklers[i].SetActive(states[i]);
            }
        }
    }
}
