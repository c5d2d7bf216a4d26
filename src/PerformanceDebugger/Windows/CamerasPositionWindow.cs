using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>Position and rotation of every enabled camera, with a nudge of the selected one.</summary>
    public class CamerasPositionWindow : BaseWindow
    {
        private Vector2 size = new Vector2(350, 300);
        private Vector2 scroll;
        private int selected;
        private float step = 0.1f;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            Camera[] cameras = Camera.allCameras;
            scroll = GUILayout.BeginScrollView(scroll);
            for (int i = 0; i < cameras.Length; i++)
            {
                Transform t = cameras[i].transform;
                if (GUILayout.Toggle(i == selected, string.Format("{0}  pos {1}  rot {2}", cameras[i].name, t.position, t.eulerAngles)))
                    selected = i;
            }
            GUILayout.EndScrollView();

            if (selected >= cameras.Length)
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
            GUILayout.Label(string.Format("Step: {0:0.00}", step));
            step = GUILayout.HorizontalSlider(step, 0.01f, 1f);
        }
    }
}
