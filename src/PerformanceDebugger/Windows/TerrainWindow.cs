using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The active terrains: trees and details drawn or not, and the terrain's level of detail.</summary>
    public class TerrainWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 250);
        private Vector2 scroll;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            foreach (Terrain terrain in Terrain.activeTerrains)
            {
                GUILayout.Label(terrain.name);
                terrain.drawTreesAndFoliage = GUILayout.Toggle(terrain.drawTreesAndFoliage, "Trees and foliage");
                GUILayout.Label(string.Format("Pixel error: {0:0}", terrain.heightmapPixelError));
                terrain.heightmapPixelError = GUILayout.HorizontalSlider(terrain.heightmapPixelError, 1f, 200f);
            }
            GUILayout.EndScrollView();
        }
    }
}
