using System;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The machine the simulator runs on: system, processors, memory and graphics support.</summary>
    public class SystemInfoWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 200);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.Label("Machine: " + Environment.MachineName);
            GUILayout.Label("OS: " + Environment.OSVersion);
            GUILayout.Label("Processors: " + Environment.ProcessorCount);
            GUILayout.Label(string.Format("Process memory: {0} MB", Environment.WorkingSet / (1024 * 1024)));
            GUILayout.Label("Image effects: " + SystemInfo.supportsImageEffects);
            GUILayout.Label("Render textures: " + SystemInfo.supportsRenderTextures);
        }
    }
}
