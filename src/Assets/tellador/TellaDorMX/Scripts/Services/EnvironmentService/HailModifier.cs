using System;
using UnityEngine;

// The project's HAIL modifier settings: one set per weather intensity (NONE, LOW, MODERATE, HIGH) with the particle
// burst and speed and the windshield shader intensities.
namespace TellaDor.Services.EnvironmentService
{
    public class HailModifier : ModifierEnvironment
    {
        [Serializable]
        public class Sets
        {
            public Vector2 BurstParticles;
            public float StartSpeedParticles;
            public float HailIntensity;
            public float StaticRainIntensity;
            public float RainRefractionIntensity;
        }

        public Sets[] SetsModifier = new Sets[4];

        public override EnvironmentParams.TModifiers ModifierType { get { return EnvironmentParams.TModifiers.HAIL; } }
    }
}
