using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Place and aim of the rear-view mirror cameras, nudged one at a time.</summary>
    public class RearviewPositionsWindow : BaseWindow
    {
        [Inject] private IRearviewService rearviewService;

        private Vector2 size = new Vector2(350, 250);
        private int selected;
        private float step = 0.01f;
        private float angleStep = 0.5f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            List<Camera> cameras = rearviewService.GetRearviewCameras();
            for (int i = 0; i < cameras.Count; i++)
            {
                Transform t = cameras[i].transform;
                if (GUILayout.Toggle(i == selected, string.Format("{0}  pos {1}  rot {2}", cameras[i].name, t.localPosition, t.localEulerAngles)))
                    selected = i;
            }

            if (selected >= cameras.Count)
                return;

            Transform camera = cameras[selected].transform;
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("X-")) camera.localPosition += Vector3.left * step;
            if (GUILayout.Button("X+")) camera.localPosition += Vector3.right * step;
            if (GUILayout.Button("Y-")) camera.localPosition += Vector3.down * step;
            if (GUILayout.Button("Y+")) camera.localPosition += Vector3.up * step;
            if (GUILayout.Button("Z-")) camera.localPosition += Vector3.back * step;
            if (GUILayout.Button("Z+")) camera.localPosition += Vector3.forward * step;
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Yaw-")) camera.localEulerAngles += new Vector3(0f, -angleStep, 0f);
            if (GUILayout.Button("Yaw+")) camera.localEulerAngles += new Vector3(0f, angleStep, 0f);
            if (GUILayout.Button("Pitch-")) camera.localEulerAngles += new Vector3(-angleStep, 0f, 0f);
            if (GUILayout.Button("Pitch+")) camera.localEulerAngles += new Vector3(angleStep, 0f, 0f);
            GUILayout.EndHorizontal();
        }
    }
}
