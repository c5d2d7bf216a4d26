using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The vehicle's rear-view mirrors: the left and right ones switched on or off, each camera enabled.</summary>
    public class RearviewsWindow : BaseWindow
    {
        [Inject] private IRearviewService rearviewService;

        private Vector2 size = new Vector2(250, 250);
        private Vector2 scroll;
        private bool leftOn = true;
        private bool rightOn = true;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Toggle(leftOn, "Left") != leftOn)
            {
                leftOn = !leftOn;
                rearviewService.SwitchLeftRearviews(leftOn);
            }
            if (GUILayout.Toggle(rightOn, "Right") != rightOn)
            {
                rightOn = !rightOn;
                rearviewService.SwitchRightRearviews(rightOn);
            }
            GUILayout.EndHorizontal();

            List<Camera> cameras = rearviewService.GetRearviewCameras();
            scroll = GUILayout.BeginScrollView(scroll);
            foreach (Camera camera in cameras)
            {
                if (camera != null)
                    camera.enabled = GUILayout.Toggle(camera.enabled, camera.name);
            }
            GUILayout.EndScrollView();
        }
    }
}
