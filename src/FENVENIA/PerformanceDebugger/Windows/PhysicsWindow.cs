/*
 * Shows a debug window that turns a CV_Camera component on or off on each Camera under the scene
 * object "Layer_LayerEnvironment". While debugging is on, it shows one toggle per render flag.
 * Each toggle reads the flag from the first tracked camera and writes the result to all tracked
 * cameras on every GUI call, which keeps the cameras in step. Every start or stop rebuilds the
 * camera list and sets all nine flags again.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class PhysicsWindow : BaseWindow
    {
        private bool debug = false;

        /// <summary>
        /// Filled by the last DebugColliders call. DisplayFlag reads index 0, and the toggles are
        /// drawn only while debug is true, which means after a press has filled the list.
        /// </summary>
        private List<CV_Camera> cameras = new List<CV_Camera>();

        protected override Vector2 WindowSize() => new Vector2(250, 400);

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button((debug ? "Stop" : "Start") + " Debugging Colliders"))
                DebugColliders();
            GUILayout.EndHorizontal();

            if (!debug) return;

            DisplayFlag(CV_Camera.Flags.Boxes);
            DisplayFlag(CV_Camera.Flags.Capsules);
            DisplayFlag(CV_Camera.Flags.Meshes);
            DisplayFlag(CV_Camera.Flags.Spheres);
            DisplayFlag(CV_Camera.Flags.NoTriggers);
            DisplayFlag(CV_Camera.Flags.NoDepth);
            DisplayFlag(CV_Camera.Flags.NoFaces);
            DisplayFlag(CV_Camera.Flags.NoLines);
            DisplayFlag(CV_Camera.Flags.NoGUI);
        }

        private void DebugColliders()
        {
            debug = !debug;

            cameras.Clear();
            foreach (var camera in GameObject.Find("Layer_LayerEnvironment").GetComponentsInChildren<Camera>())
            {
                // Obtains the component through GameObjectUtils.GetOrAddComponent on each press.
                // Stopping only sets enabled to false on the components and does not remove them.
                var cv_camera = GameObjectUtils.GetOrAddComponent<CV_Camera>(camera.gameObject);
                cv_camera.enabled = debug;
                cameras.Add(cv_camera);
                cv_camera.renderFlags = CV_Camera.Flags.Boxes
                                        | CV_Camera.Flags.Spheres
                                        | CV_Camera.Flags.Capsules
                                        | CV_Camera.Flags.Meshes
                                        | CV_Camera.Flags.NoDepth
                                        | CV_Camera.Flags.NoLines
                                        | CV_Camera.Flags.NoFaces
                                        | CV_Camera.Flags.NoTriggers
                                        | CV_Camera.Flags.NoGUI;
            }
        }

        private void DisplayFlag(CV_Camera.Flags flag)
        {
            GUILayout.BeginHorizontal();
            // GUILayout.Toggle returns its current value on every call, not only when it changes.
            // So one of the two branches runs on every GUI call and sets or clears the flag on all
            // cameras to match the toggle.
            if (GUILayout.Toggle(cameras[0].IsSet(flag), flag.ToString()))
                SetToAll(flag);
            else
                ClearToAll(flag);

            GUILayout.EndHorizontal();
        }

        private void SetToAll(CV_Camera.Flags flag)
        {
            foreach (var cam in cameras)
            {
                cam.Set(flag);
            }
        }

        private void ClearToAll(CV_Camera.Flags flag)
        {
            foreach (var cam in cameras)
            {
                cam.Clear(flag);
            }
        }
    }
}
