/*
 * Loads the screen layout at startup, picking the VR or non-VR resource through the VR service,
 * and activates extra physical displays when the layout spans several. After that it answers
 * layout questions for other code: which display and viewport a camera or canvas at a screen
 * position should use, and how large screens are. It also hands out one pooled camera per display
 * index, with HUD cameras and other cameras in separate pools. GlobalInitialization must run
 * before any query, because every query reads the loaded layout.
 */
using TellaDor.Configuration;
using TellaDor.Services.VR;
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using static ScreenConfiguration; 

namespace TellaDor.Services
{
    public class GlobalCameraService : MonoBehaviour, IGlobalCameraService
    {
        #region DEPENDENCY INJECTION

        [Inject] private IConfiguration configuration;
        [Inject] private IGlobalVRService vrService;
        
        #endregion

        
        #region properties

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        #endregion

        #region Events

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
       

        #endregion

        #region Members

        ScreensConfiguration screensConfiguration;

        #endregion
               
        public void GlobalInitialization()
        {
            // The resource path comes from the product model, using its VR variant when the VR
            // service reports VR.
            screensConfiguration = Resources.Load<ScreensConfiguration>(vrService.IsVR() ? configuration.ProductModel.ScreenConfigurationsVR : configuration.ProductModel.ScreenConfigurations);
            if (IsMultiDisplay())
                ActivateScreens();

            FinishInitialization();
        }

        void ActivateScreens()
        {
            Display[] displays = Display.displays;
            // Only displays that some configured screen points at are activated, each with the
            // first matching screen's resolution and a refresh rate of 50; unmatched displays stay
            // inactive.
            for (int i = 0; i < displays.Length; i++)
            {
                var list = screensConfiguration.screens.Where(cfg => cfg.displayIndex == i).ToList();
                if (list.Count == 0)
                    continue;

                displays[i].Activate((int)list[0].resolution.x, (int)list[0].resolution.y, 50);
            }
        }

        void FinishInitialization()
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        /// <summary>
        /// Reuses and re-enables the pooled camera for this display index, or creates a child
        /// camera aimed at that display and stores it, so repeated calls with the same index return
        /// the same camera.
        /// </summary>
        private Camera GetCamera(int index, MDCameraType type, ref System.Collections.Generic.Dictionary<int, Camera> pool)
        {
            if (pool.ContainsKey(index))
            {
                Camera camera = pool[index];
                camera.enabled = true;

                return camera;
            }

            GameObject go = new GameObject(string.Format("Camera_{0}_{1}", index, type));
            go.transform.parent = transform;
            Camera cam = go.AddComponent<Camera>();
            cam.targetDisplay = index;
            pool[index] = cam;

            return cam;
        }

        private System.Collections.Generic.Dictionary<int, Camera> hudCameras = new System.Collections.Generic.Dictionary<int, Camera>();
        private System.Collections.Generic.Dictionary<int, Camera> gameCameras = new System.Collections.Generic.Dictionary<int, Camera>();

        public Camera GetCamera(int index, MDCameraType type)
        {
            if (type == MDCameraType.HUD)
                return GetCamera(index, type, ref this.hudCameras);
            else
                return GetCamera(index, type, ref this.gameCameras);
        }

        public void SetDisplay(Camera camera, ScreenPosition position)
        {
            // First throws InvalidOperationException when no configured screen has this position;
            // only the Eyes position renders to both stereo eyes.
            camera.targetDisplay = screensConfiguration.screens.First(cfg => cfg.screenPosition == position).displayIndex;
            camera.stereoTargetEye = position == ScreenPosition.Eyes ? StereoTargetEyeMask.Both : StereoTargetEyeMask.None;
        }

        public void SetDisplay(Canvas canvas, ScreenPosition position)
        {
            canvas.targetDisplay = screensConfiguration.screens.First(cfg => cfg.screenPosition == position).displayIndex;
        }

        public void SetViewportRect(Camera camera, ScreenPosition position, bool isEffectCamera = false)
        {
            // Without separate displays the screens share one display as equal vertical strips in
            // list order: with three screens, list index 2 gets x = 2/3 and width 1/3.
            if (IsMultiDisplay() || isEffectCamera)
            {
                camera.rect = new Rect(0, 0, 1, 1);
            }
            else
            { 
                float width = 1.0f/screensConfiguration.screens.Count;
                int index = screensConfiguration.screens.IndexOf(screensConfiguration.screens.First(scr => scr.screenPosition == position));
                camera.rect = new Rect(width*index, 0, width, 1);
            }            
        }

        public float Width(ScreenPosition position) => screensConfiguration.screens.First(scr => scr.screenPosition == position).resolution.x;
        public float Height(ScreenPosition position) => screensConfiguration.screens.First(scr => scr.screenPosition == position).resolution.y;

        /// <summary>
        /// Screens sit side by side, so widths add while height is the tallest: 1920x1080 and
        /// 1280x1024 give 3200 by 1080. With no match the sum is 0, but Max throws
        /// InvalidOperationException.
        /// </summary>
        public float FullWidth(System.Collections.Generic.List<ScreenPosition> positions)
        {
            return screensConfiguration.screens.Where(c => positions.Contains(c.screenPosition)).Sum(c => c.resolution.x);
        }

        public float FullHeight(System.Collections.Generic.List<ScreenPosition> positions)
        {
            return screensConfiguration.screens.Where(c => positions.Contains(c.screenPosition)).Max(c => c.resolution.y);
        }

        /// <summary>
        /// True when any screen uses a display other than 0, and also for zero or one screens; only
        /// two or more screens all on display 0 give false.
        /// </summary>
        public bool IsMultiDisplay()
        {
            return !screensConfiguration.screens.TrueForAll(scr => scr.displayIndex == 0)
                || screensConfiguration.screens.Count <= 1;
        }
    }
}
