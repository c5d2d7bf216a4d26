using UnityEngine;
using Zenject;

// The project's environment components of a scene: the environment-events object (dust cloud and other events) and
// the deformable snow surface, instantiated from the environment installer's prefabs (the surface only when the
// product has one), and in a replay the graphic vehicle standing for the recorded one.
namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentComponents
    {
        GameObject EnvEvents { get; }
        DeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; }
        DustCloudEnvironment DustCloudEnvironment { get; }
        GameObject GraphicVehicle { get; }
        void SetGraphicVehicle(GameObject graphicVehicle);
    }

    public class EnvironmentComponents : IEnvironmentComponents
    {
        public GameObject EnvEvents { get; private set; }
        public DeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; private set; }
        public DustCloudEnvironment DustCloudEnvironment { get; private set; }
        public GameObject GraphicVehicle { get; private set; }

        public void SetGraphicVehicle(GameObject graphicVehicle)
        {
            GraphicVehicle = graphicVehicle;
        }

        public EnvironmentComponents(DiContainer container, EnvironmentInstaller.Settings settings)
        {
            if (settings._envEvents != null)
            {
                EnvEvents = container.InstantiatePrefab(settings._envEvents);
                DustCloudEnvironment = EnvEvents.GetComponentInChildren<DustCloudEnvironment>(true);
            }

            if (settings.hasDeformableSurface && settings._deformableSurface != null)
            {
                GameObject surface = container.InstantiatePrefab(settings._deformableSurface);
                DeformableSurfaceEnvironment = surface.GetComponentInChildren<DeformableSurfaceEnvironment>(true);
            }
        }
    }

    // Debug scenes: no environment events and no deformable surface.
    public class DebugEnvironmentComponents : IEnvironmentComponents
    {
        public GameObject EnvEvents { get { return null; } }
        public DeformableSurfaceEnvironment DeformableSurfaceEnvironment { get { return null; } }
        public DustCloudEnvironment DustCloudEnvironment { get { return null; } }
        public GameObject GraphicVehicle { get; private set; }

        public void SetGraphicVehicle(GameObject graphicVehicle)
        {
            GraphicVehicle = graphicVehicle;
        }
    }
}
