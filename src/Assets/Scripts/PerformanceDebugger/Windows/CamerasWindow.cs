/*
 * Shows a runtime panel for inspecting and editing every camera that Unity reports as enabled,
 * along with global switches for a GUI service object and post-processing. ReloadCameras takes a
 * snapshot of Camera.allCameras and builds several parallel arrays from it. Those arrays hold
 * per-camera foldout state, draft values typed into text fields, and each camera's
 * PostProcessLayer. PrintWindow walks the snapshot on each GUI pass and calls PrintCamera for
 * every camera that still exists. At most one camera at a time can have its layers shown in a
 * companion LayersWindow; cameraLayersInUse records which one, and DoOnGUI draws that window.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class CamerasWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400, 250);

        /// <summary>
        /// Every array from here to postLayers is rebuilt together by ReloadCameras with one slot
        /// per camera, so index i in each of them refers to allCameras[i] and all of them must keep
        /// the same length.
        /// </summary>
        private Camera[] allCameras;
        private bool[] camerasFoldouts;
        /// <summary>
        /// nearClipPlane and farClipPlane hold the values typed into the text areas; the camera
        /// only receives them when the row's Set button is pressed.
        /// </summary>
        private float[] nearClipPlane;
        private float[] farClipPlane;
        /// <summary>
        /// The exp arrays are separate drafts that feed a hand-built perspective matrix, so editing
        /// them does not touch the plain clip-plane drafts above.
        /// </summary>
        private float[] expNearClipPlane;
        private float[] expFarClipPlane;
        private float[] expFov;
        private float[] expAspect;
        /// <summary>
        /// An entry is null when its camera has no PostProcessLayer component, and PrintCamera then
        /// leaves out the antialiasing row.
        /// </summary>
        private PostProcessLayer[] postLayers;

        private Vector2 scrollPosition = Vector2.zero;

        private bool lastStatus = true;

        /// <summary>
        /// This is null when no layers view is open; SwapCamera and CloseLayersWindow keep it in
        /// step with what layersWindow was last given.
        /// </summary>
        private Camera cameraLayersInUse;
        private LayersWindow layersWindow;

        private PostProcessVolume postVolume;

        /// <summary>
        /// The reference is looked up on the first Disable GUI or Enable GUI press and then kept.
        /// </summary>
        private TellaDor.Services.PseudoSimescarGUIService guiService;

        /// <summary>
        /// These names are in declaration order and label the antialiasing toolbar, whose selected
        /// index is cast straight back to the enum, so this relies on the enum values running 0, 1,
        /// 2 and so on in that order.
        /// </summary>
        private string[] antialiasingNames;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            antialiasingNames = Enum.GetNames(typeof(PostProcessLayer.Antialiasing));
            // This must come before ReloadCameras, because ReloadCameras calls CloseLayersWindow,
            // which uses layersWindow.
            layersWindow = gameObject.AddComponent<LayersWindow>();
            ReloadCameras();
        }

        protected override void DoOnGUI()
        {
            // Unity's == null also holds for a destroyed camera, so the layers window is skipped
            // both when none is chosen and when the chosen camera has since been destroyed.
            if (cameraLayersInUse == null)
                return;

            // Adding 101 to windowIndex gives the layers window a GUI window id that differs from
            // this window's own id.
            if (cameraLayersInUse)
                layersWindow.Show(windowPosition, windowIndex + 101);
        }

        protected override void PrintWindow()
        {
            // Only the camera list scrolls, so the button rows below stay visible however many
            // cameras there are.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            for (int i = 0; i < allCameras.Length; i++)
            {
                // Cameras destroyed since the last reload compare equal to null here and are
                // skipped until Reload Cameras rebuilds the list.
                if (allCameras[i] != null)
                    PrintCamera(i);
            }

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload Cameras"))
                ReloadCameras();

            if (GUILayout.Button("Disable Cameras"))
                DisableCameras();

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Disable GUI"))
            {
                // Caching matters here because FindObjectOfType only finds objects on active
                // GameObjects, so after Disable GUI deactivates the service it could not be found
                // again for Enable GUI.
                if (guiService == null)
                    guiService = FindObjectOfType<TellaDor.Services.PseudoSimescarGUIService>();
                guiService.gameObject.SetActive(false);
            }

            if (GUILayout.Button("Enable GUI"))
            {
                if (guiService == null)
                    guiService = FindObjectOfType<TellaDor.Services.PseudoSimescarGUIService>();
                guiService.gameObject.SetActive(true);
            }

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Enable PostProcess"))
            {
                EnablePostProccesing(true);
            }

            if (GUILayout.Button("Disable PostProcess"))
            {
                EnablePostProccesing(false);
            }

            GUILayout.EndHorizontal();
        }

        private void EnablePostProccesing(bool set)
        {
            // This toggles only the first PostProcessVolume found and kept, plus the
            // PostProcessLayer of each camera from the last reload.
            ReloadPostProcess();
            if (postVolume != null)
                postVolume.enabled = set;

            foreach (PostProcessLayer layer in postLayers)
            {
                if (layer != null)
                    layer.enabled = set;
            }
        }

        private void ReloadPostProcess()
        {
            // A destroyed volume compares equal to null, so the next call searches again.
            if (postVolume == null)
                postVolume = FindObjectOfType<PostProcessVolume>();
        }

        private void PrintCamera(int index)
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button(camerasFoldouts[index] ? "▼" : "▶", GUILayout.Width(25)))
                camerasFoldouts[index] = !camerasFoldouts[index];

            GUILayout.Label(BuildCameraName(index));

            // For a collapsed camera the horizontal group opened above is closed before returning,
            // which keeps Begin and End calls balanced.
            if (!camerasFoldouts[index])
            {
                GUILayout.EndHorizontal();
                return;
            }

            if (GUILayout.Button("Layers " + (IsThisCameraLayersOpen(index) ? "<<" : ">>")))
                SwapCamera(index);

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // Each toggle reads the camera's live value and writes the result straight back on
            // every GUI pass.
            allCameras[index].enabled = GUILayout.Toggle(allCameras[index].enabled, "Enabled");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Display: " + allCameras[index].targetDisplay);
            // The float slider result is truncated to an int, so a drag position of 3.9 selects
            // display 3; the range 0 to 7 covers Unity's eight display slots.
            allCameras[index].targetDisplay = (int)GUILayout.HorizontalSlider(allCameras[index].targetDisplay, 0, 7);

            GUILayout.Label("Eyes: " + allCameras[index].stereoTargetEye);

            // Both becomes None, and any other value, including Left or Right, becomes Both.
            if (GUILayout.Button("Change Eyes"))
                allCameras[index].stereoTargetEye = allCameras[index].stereoTargetEye == StereoTargetEyeMask.Both
                    ? StereoTargetEyeMask.None
                    : StereoTargetEyeMask.Both;

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            allCameras[index].allowHDR = GUILayout.Toggle(allCameras[index].allowHDR, "HDR");
            allCameras[index].useOcclusionCulling = GUILayout.Toggle(allCameras[index].useOcclusionCulling, "Occlusion Culling");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            int display = allCameras[index].targetDisplay;
            bool displayActive = false;
            // Display.displays can have fewer entries than the slider allows, so an index past its
            // end is reported as inactive instead of being read.
            if (display < Display.displays.Length)
                displayActive = Display.displays[display].active;
            GUILayout.Label(String.Format("Display: {0} - active? {1}", allCameras[index].targetDisplay, displayActive));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Field of View: {0:0.00}", allCameras[index].fieldOfView));
            // The field of view is limited to the slider range of 1 to 179 degrees.
            allCameras[index].fieldOfView = GUILayout.HorizontalSlider(allCameras[index].fieldOfView, 1, 179);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label(String.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            {
                GUILayout.Label("Near: ");
                // The text area is redrawn from the stored float each pass, so an entry that fails
                // to parse, such as an empty field, springs back to the last valid number.
                nearClipPlane[index] = ParseOrKeep(GUILayout.TextArea(nearClipPlane[index].ToString()), nearClipPlane[index]);

                GUILayout.Label("Far: ");
                farClipPlane[index] = ParseOrKeep(GUILayout.TextArea(farClipPlane[index].ToString()), farClipPlane[index]);

                // The near and far values are applied together, and only on this press.
                if (GUILayout.Button("Set", GUILayout.Width(30)))
                {
                    allCameras[index].nearClipPlane = nearClipPlane[index];
                    allCameras[index].farClipPlane = farClipPlane[index];
                }
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label(String.Format("Render to Texture: {0}", allCameras[index].targetTexture != null));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Experimental");

            // This label shows the camera's current clip planes, not the experimental drafts.
            GUILayout.Label(String.Format("ClipPlanes: Near: {0} Far: {1}", allCameras[index].nearClipPlane, allCameras[index].farClipPlane));
            GUILayout.EndHorizontal();
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Near: ");
                expNearClipPlane[index] = ParseOrKeep(GUILayout.TextArea(expNearClipPlane[index].ToString()), expNearClipPlane[index]);

                GUILayout.Label("Far: ");
                expFarClipPlane[index] = ParseOrKeep(GUILayout.TextArea(expFarClipPlane[index].ToString()), expFarClipPlane[index]);

                GUILayout.Label("Fov: ");
                expFov[index] = ParseOrKeep(GUILayout.TextArea(expFov[index].ToString()), expFov[index]);

                GUILayout.Label("Aspect: ");
                expAspect[index] = ParseOrKeep(GUILayout.TextArea(expAspect[index].ToString()), expAspect[index]);

                if (GUILayout.Button("Set", GUILayout.Width(30)))
                {
                    // Once projectionMatrix is assigned, the camera renders with this matrix
                    // instead of one derived from its fieldOfView, aspect and clip planes, so
                    // edits made in the rows above no longer change the projection.
                    allCameras[index].projectionMatrix = Matrix4x4.Perspective(expFov[index], expAspect[index], expNearClipPlane[index], expFarClipPlane[index]);
                }

                GUILayout.EndHorizontal();
            }

            // The return comes after every horizontal group has been closed, so leaving out the
            // antialiasing row keeps the layout balanced.
            if (postLayers[index] == null)
                return;
            GUILayout.BeginHorizontal();
            GUILayout.Label("Antialiasing: ");
            postLayers[index].antialiasingMode = (PostProcessLayer.Antialiasing)GUILayout.Toolbar((int)postLayers[index].antialiasingMode, antialiasingNames);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Returns the parsed number when text is valid, so "12.5" gives 12.5, and otherwise
        /// returns current unchanged, so "" or "abc" keeps the old value.
        /// </summary>
        private static float ParseOrKeep(string text, float current)
        {
            float value;
            return Single.TryParse(text, out value) ? value : current;
        }

        private void DisableCameras()
        {
            // Disabled cameras also drop out of Camera.allCameras, so they disappear from the list
            // on the next reload.
            for (int i = 0; i < allCameras.Length; i++)
            {
                if (allCameras[i] != null)
                    allCameras[i].enabled = false;
            }
        }

        private void ReloadCameras()
        {
            // The layers view is closed first so it never points at a camera whose index no longer
            // matches the rebuilt arrays.
            CloseLayersWindow();

            // Camera.allCameras returns only enabled cameras, so the snapshot holds no camera that
            // was disabled at reload time.
            allCameras = Camera.allCameras;

            camerasFoldouts = new bool[allCameras.Length];
            nearClipPlane = new float[allCameras.Length];
            farClipPlane = new float[allCameras.Length];

            expNearClipPlane = new float[allCameras.Length];
            expFarClipPlane = new float[allCameras.Length];
            expFov = new float[allCameras.Length];
            expAspect = new float[allCameras.Length];
            postLayers = new PostProcessLayer[allCameras.Length];

            // Each draft starts from the camera's current values, so the text fields first show
            // what the camera already uses.
            for (int i = 0; i < camerasFoldouts.Length; i++)
            {
                camerasFoldouts[i] = false;
                nearClipPlane[i] = allCameras[i].nearClipPlane;
                farClipPlane[i] = allCameras[i].farClipPlane;

                expNearClipPlane[i] = allCameras[i].nearClipPlane;
                expFarClipPlane[i] = allCameras[i].farClipPlane;
                expFov[i] = allCameras[i].fieldOfView;
                expAspect[i] = allCameras[i].aspect;

                postLayers[i] = allCameras[i].GetComponent<PostProcessLayer>();
            }
        }

        private bool IsThisCameraLayersOpen(int index)
        {
            return allCameras[index] == cameraLayersInUse;
        }

        private string BuildCameraName(int index)
        {
            Transform parent = allCameras[index].gameObject.transform.parent;
            // This produces "Parent.Camera", or ".Camera" for a camera with no parent transform.
            return string.Format("{0}.{1}", parent != null ? parent.name : string.Empty, allCameras[index].name);
        }

        private void SwapCamera(int index)
        {
            // Pressing the button for the camera that is already open closes the view; pressing it
            // for any other camera switches the view to that camera.
            if (IsThisCameraLayersOpen(index))
            {
                CloseLayersWindow();
            }
            else
            {
                cameraLayersInUse = allCameras[index];
                layersWindow.SetCamera(cameraLayersInUse);
            }
        }

        private void CloseLayersWindow()
        {
            cameraLayersInUse = null;
            layersWindow.SetCamera(null);
        }

        private void OnDestroy()
        {
            allCameras = null;
            camerasFoldouts = null;
            nearClipPlane = null;
            farClipPlane = null;
            cameraLayersInUse = null;
        }
    }
}
