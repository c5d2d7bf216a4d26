using System;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

// The project's snow height on the ground: the snow thickness of the scene's deformable surface (none without one).
namespace TellaDor.Services
{
    [Serializable]
    public class PhysicSnowManager
    {
        private IEnvironmentComponents environmentComponents;

        public void Init()
        {
        }

        public void Init(IEnvironmentComponents environmentComponents)
        {
            this.environmentComponents = environmentComponents;
        }

        public float GetSnowHeight(Vector3 position)
        {
            if (environmentComponents == null || environmentComponents.DeformableSurfaceEnvironment == null)
                return 0f;

            switch (environmentComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault)
            {
                case ThicknessSnowMode.Snow15: return 0.15f;
                case ThicknessSnowMode.Snow30: return 0.30f;
                case ThicknessSnowMode.Snow40: return 0.40f;
                default: return 0f;
            }
        }
    }
}
