using System;
using UnityEngine;

// The project's shadow preset for one time of day: shadow distance and cascade layout.
namespace TellaDor.Services.EnvironmentService.Shadow
{
    public enum ShadowCascadesCount { NoCascades = 1, TwoCascades = 2, FourCascades = 4 }

    [Serializable]
    public class ShadowValue
    {
        public float ShadowDistance = 150f;
        public ShadowCascadesCount ShadowCascades = ShadowCascadesCount.FourCascades;
        public float ShadowCascade2Split = 1f / 3f;
        public Vector3 ShadowCascade4Split = new Vector3(0.067f, 0.2f, 0.467f);
    }
}
