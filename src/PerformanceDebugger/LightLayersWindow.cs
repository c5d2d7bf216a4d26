/*
 * Draws a side window that turns on or off, layer by layer, the layers one light affects through
 * its cullingMask. SetLight must be given a light before Show, which docks the window to the right
 * of the parent rect. Each click flips one bit of the mask at once. Passing null, or OnDestroy,
 * drops the reference.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LightLayersWindow : MonoBehaviour
    {
        float xSize = 200;
        private Rect windowPosition;
        Light layerLight;
        private Vector2 scrollPosition;
        private bool showLayer = false;

        public void SetLight(Light light)
        {
            if (light == null)
            {
                DestroyCamera();
            }
            else layerLight = light;
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintLayerWindow, "Layers " + layerLight.name);
        }

        void PrintLayerWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            PrintLayers();
            GUILayout.EndScrollView();
        }

        void PrintLayers()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayer ? "▼" : "▶", GUILayout.Width(25)))
                showLayer = !showLayer;
            GUILayout.Label("Layers");
            GUILayout.EndHorizontal();

            if (!showLayer) return;

            // Walks all 32 possible layers and skips any layer without a name.
            for (int i = 0; i < 32; i++)
            {
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) continue;

                GUILayout.BeginHorizontal();
                Color tmpColor = GUI.backgroundColor;
                // Green means the light's mask includes the layer and red that it does not. The
                // old background color is put back after the button is drawn.
                GUI.backgroundColor = RendersLayer(i) ? Color.green : Color.red;
                if (GUILayout.Button(LayerMask.LayerToName(i))) SwapLayer(i);
                GUI.backgroundColor = tmpColor;
                GUILayout.EndHorizontal();
            }
        }

        bool RendersLayer(int layer)
        {
            return (layerLight.cullingMask & 1 << layer) > 0;
        }

        void SwapLayer(int layer)
        {
            if (RendersLayer(layer)) SwitchOffLayer(layer); else SwitchOnLayer(layer);
        }

        void SwitchOnLayer(int layer)
        {
            // Sets the layer's bit; layer 4, for example, ORs in 16. SwitchOffLayer clears the
            // same bit with its inverse.
            layerLight.cullingMask |= 1 << layer;
        }

        void SwitchOffLayer(int layer)
        {
            layerLight.cullingMask &= ~(1 << layer);
        }

        void OnDestroy()
        {
            DestroyCamera();
        }

        void DestroyCamera()
        {
            layerLight = null;

        }
    }
}
