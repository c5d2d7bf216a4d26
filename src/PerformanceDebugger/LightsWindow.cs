/*
 * Lists each Light found in the scene with controls for enabled, intensity, range and spot angle,
 * plus bulk actions, and opens a LightLayersWindow for one selected light at a time. DoStart adds
 * that layer window to the same GameObject and takes the first snapshot of lights, which Reload
 * Lights later replaces. Selecting a light stores it in layersInUse and hands it to the layer
 * window. DoOnGUI draws the layer window only while a light is selected.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LightsWindow : BaseWindow
    {
        List<Light> lights = new List<Light>();
        private Vector2 scroll = Vector2.zero;
        private LightLayersWindow layersWindow;

        /// <summary>
        /// The light whose layer window is open, or null when none is. It is compared by reference
        /// to decide which row shows the open marker.
        /// </summary>
        Light layersInUse = null;
        protected override Vector2 WindowSize() => new Vector2(400, 500);

        protected override void DoStart()
        {
            layersWindow = gameObject.AddComponent<LightLayersWindow>();
            ReloadLights();
        }

        void ReloadLights()
        {
            lights = GameObject.FindObjectsOfType<Light>().ToList();
        }

        protected override void DoOnGUI()
        {
            if (layersInUse == null) return;
            // The layer window's id is offset by 101 from this window's, so the two GUI.Window
            // calls get different ids.
            if (layersInUse) layersWindow.Show(windowPosition, windowIndex + 101);
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            // Counted again on every GUI pass from the current snapshot.
            GUILayout.Label($"Current Enabled Lights: {lights.Count(l => l.enabled)}");
            GUILayout.EndHorizontal();

            PrintLights();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload Lights")) ReloadLights();
            // Layer 0 is Unity's Default layer, so this clears mask bit 1 in every listed light.
            if (GUILayout.Button("Disable Layer Default in All Lights")) DisableLayerInAllLights(0);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable Lights")) lights.ForEach(l => l.enabled = false);
            if (GUILayout.Button("Enable Lights")) lights.ForEach(l => l.enabled = true);
            GUILayout.EndHorizontal();
        }

        void PrintLights()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < lights.Count; i++)
            {
                PrintLight(i);
            }
            GUILayout.EndScrollView();
        }

        void PrintLight(int index)
        {
            Light light = lights[index];

            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            GUILayout.Label(light.name);
            if (GUILayout.Button($"Layers {(IsThisCameraLayersOpen(index) ? "<<" : ">>")}")) SwapCamera(index);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            light.enabled = GUILayout.Toggle(light.enabled, "Enabled?");
            // Any bake type other than Realtime, such as Mixed, is shown as Baked.
            GUILayout.Label(light.bakingOutput.lightmapBakeType == LightmapBakeType.Realtime ? "Realtime" : "Baked");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Intensity: ");
            // Each field writes back only when its text parses as a float, so an entry that does
            // not parse leaves the light unchanged.
            if (float.TryParse(GUILayout.TextField(light.intensity.ToString()), out float intensity)) light.intensity = intensity;
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Range: ");
            if (float.TryParse(GUILayout.TextField(light.range.ToString()), out float range)) light.range = range;
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label("Spot Angle: ");
            if (float.TryParse(GUILayout.TextField(light.spotAngle.ToString()), out float spotAngle)) light.spotAngle = spotAngle;
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }

        void DisableLayerInAllLights(int layer)
        {
            foreach (var light in lights)
            {
                light.cullingMask &= ~(1 << layer);
            }
        }

        void SwapCamera(int index)
        {
            // Clicking the button of the light that is already open closes the window. Clicking
            // another light moves the window to that light.
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
            }
            else
            {
                layersInUse = lights[index];
                layersWindow.SetLight(layersInUse);
            }
        }

        void CloseLayersWindow()
        {
            layersInUse = null;
            layersWindow.SetLight(null);
        }

        bool IsThisCameraLayersOpen(int index)
        {
            return lights[index] == layersInUse;
        }
    }
}
