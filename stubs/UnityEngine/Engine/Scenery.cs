// Stand-in for Unity (UnityEngine): scene-wide render settings, terrains, lens flare layers and wind zones.
// Nothing is drawn: each holds what is set on it and answers it back.
using System.Collections.Generic;

namespace UnityEngine
{
    // The scene's fog and ambient light, as set.
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static float ambientIntensity { get; set; } = 1f;
    }

    // A terrain: its drawing options as set. activeTerrains lists the enabled ones whose game object is active.
    public class Terrain : Behaviour
    {
        private static readonly List<Terrain> terrains = new List<Terrain>();

        public Terrain() { lock (terrains) terrains.Add(this); }

        public static Terrain[] activeTerrains
        {
            get
            {
                lock (terrains)
                {
                    terrains.RemoveAll(t => t == null);
                    return terrains.FindAll(t => t.gameObject != null && t.enabled && t.gameObject.activeInHierarchy).ToArray();
                }
            }
        }

        public bool drawTreesAndFoliage { get; set; } = true;
        public float heightmapPixelError { get; set; } = 5f;
    }

    // Marks a camera as drawing lens flares.
    public class FlareLayer : Behaviour { }

    // A wind zone, held by the sky and vegetation systems.
    public class WindZone : Component { }
}
