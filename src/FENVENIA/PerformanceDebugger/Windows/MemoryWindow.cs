/*
 * Shows a debug window with five Unity Profiler memory figures, each read again on every GUI call.
 * Each figure is converted from bytes to gigabytes and printed with two decimals. A row of buttons
 * unloads unused assets, forces a garbage collection, or does both in that order.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class MemoryWindow : BaseWindow
    {
        private Vector2 size = new Vector2(300, 180);
        /// <summary>
        /// Multiplies bytes into decimal gigabytes (10^9 bytes). For example, 2,500,000,000 bytes
        /// times 1E-09 is printed by the "0.00" format as "2.50".
        /// </summary>
        float toGB = 1E-09f;
        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(($"Unity Memory: {Profiler.usedHeapSize * toGB:0.00}"));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Mono Heap: {Profiler.GetMonoHeapSize() *toGB:0.00}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Total Allocated Memory: {Profiler.GetTotalAllocatedMemory() *toGB:0.00}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Total Reserved: {Profiler.GetTotalReservedMemory() *toGB:0.00}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Unused Reserved: {Profiler.GetTotalUnusedReservedMemory() * toGB:0.00}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Resources.UnloadUnusedAssets starts an asynchronous unload, so the figures above may
            // only change on later frames.
            if (GUILayout.Button("Remove Unused Assets"))
                Resources.UnloadUnusedAssets();
            if (GUILayout.Button("GC.Collect"))
                GC.Collect();
            if (GUILayout.Button("Both"))
            {
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
                
            GUILayout.EndHorizontal();
        }
    }
}
