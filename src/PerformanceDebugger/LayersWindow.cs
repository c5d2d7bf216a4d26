/*
 * Draws a side window for one camera that toggles which layers the camera renders and edits its
 * per-layer cull distances. SetCamera must be given a non-null camera before Show, because the
 * window title reads the camera's name. Show docks the window beside the parent rect and draws it
 * through PrintLayerWindow. Layer toggles change the camera's cullingMask at once, while
 * cull-distance edits collect in a private buffer and reach the camera only when the set button is
 * pressed. Passing null to SetCamera, or destroying the component, drops both references.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class LayersWindow : MonoBehaviour
    {
        float xSize = 200;
        private Rect windowPosition;
        Camera layerCamera;
        private Vector2 scrollPosition;
        private bool showLayerDistances = false;
        private bool showLayer = false;
        /// <summary>
        /// Editable copy of the camera's layerCullDistances, one entry per layer. SetCamera fills
        /// it, and the set button assigns it back as a whole.
        /// </summary>
        private float[] distances;

        public void SetCamera(Camera camera)
        {
            if (camera == null)
            {
                DestroyCamera();
            }
            else
            {
                layerCamera = camera;
                distances = new float[layerCamera.layerCullDistances.Length];
                for (int i = 0; i < layerCamera.layerCullDistances.Length; i++)
                {
                    distances[i] = layerCamera.layerCullDistances[i];
                }
            }
        }

        public void Show(Rect parentRect, int windowIndex)
        {
            // Docks the window to the right edge of the parent, with the same top and height. A
            // parent at x 10 and width 250 puts this window at x 260, 200 wide.
            windowPosition = new Rect(parentRect.x + parentRect.width, parentRect.y, xSize, parentRect.height);
            windowPosition = GUI.Window(windowIndex, windowPosition, PrintLayerWindow, "Layers " + layerCamera.name);
        }

        void PrintLayerWindow(int id)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            PrintLayers();
            PrintLayerCullDistances();
            GUILayout.EndScrollView();
        }

        void PrintLayerCullDistances()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayerDistances ? "▼" : "▶", GUILayout.Width(25)))
                showLayerDistances = !showLayerDistances;
            GUILayout.Label("Layer Cull Distances");
            GUILayout.EndHorizontal();

            if (!showLayerDistances) return;
            for (int i = 0; i < distances.Length; i++)
            {
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) continue;

                GUILayout.BeginHorizontal();
                // The label shows the distance the camera uses now, while the text area beside it
                // shows the pending value from the buffer.
                GUILayout.Label($"({LayerMask.LayerToName(i)}): { layerCamera.layerCullDistances[i]}");
                // Only a successful parse updates the buffer, so text that is not a number keeps
                // the previous value.
                if (float.TryParse(GUILayout.TextArea(distances[i].ToString()), out float distance)) distances[i] = distance;
                GUILayout.EndHorizontal();
            }
            if (GUILayout.Button($"Set Cull Distances")) layerCamera.layerCullDistances = distances;
        }

        void PrintLayers()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(showLayer ? "▼" : "▶", GUILayout.Width(25)))
            showLayer = !showLayer;
            GUILayout.Label("Layers");
            GUILayout.EndHorizontal();
            
            if (!showLayer) return;
            for (int i = 0; i < layerCamera.layerCullDistances.Length; i++)
            {
                if (string.IsNullOrEmpty(LayerMask.LayerToName(i))) continue;

                GUILayout.BeginHorizontal();
                Color tmpColor = GUI.backgroundColor;
                // Green marks a layer the camera renders and red one it culls. The earlier
                // background color is restored afterwards so that later controls keep it.
                GUI.backgroundColor = CameraRendersLayer(i) ? Color.green : Color.red;
                if (GUILayout.Button(LayerMask.LayerToName(i))) SwapCameraLayer(i);
                GUI.backgroundColor = tmpColor;
                GUILayout.EndHorizontal();
            }
        }

        bool CameraRendersLayer(int layer)
        {
            // The shift binds tighter than &, so layer 3 tests the mask against 8.
            return (layerCamera.cullingMask & 1 << layer) > 0;
        }

        void SwapCameraLayer(int layer)
        {
            if (CameraRendersLayer(layer)) SwitchOffLayer(layer); else SwitchOnLayer(layer);
        }

        void SwitchOnLayer(int layer)
        {
            layerCamera.cullingMask |= 1 << layer;
        }

        void SwitchOffLayer(int layer)
        {
            layerCamera.cullingMask &= ~(1 << layer);
        }

        void OnDestroy()
        {
            DestroyCamera();
        }

        void DestroyCamera()
        {
            distances = null;
            layerCamera = null;

        }
    }
}
