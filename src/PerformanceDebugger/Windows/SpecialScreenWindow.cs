using System;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>The special screens (passenger camera, video): each shown at a place and size of the screen, or hidden.</summary>
    public class SpecialScreenWindow : BaseWindow
    {
        [Inject] private ISpecialScreenService specialScreenService;

        private Vector2 size = new Vector2(300, 200);
        // Place and size in pixels; the right third of the top of the screen to start with.
        private float xPos;
        private float yPos;
        private float width;
        private float height;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            xPos = Screen.width * 2f / 3f;
            width = Screen.width / 3f;
            height = Screen.height / 3f;
        }

        protected override void PrintWindow()
        {
            xPos = Slider("X", xPos, Screen.width);
            yPos = Slider("Y", yPos, Screen.height);
            width = Slider("Width", width, Screen.width);
            height = Slider("Height", height, Screen.height);

            foreach (SpecialScreenID id in Enum.GetValues(typeof(SpecialScreenID)))
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(id.ToString());
                if (GUILayout.Button("Show"))
                    specialScreenService.ShowScreen(id, xPos, yPos, width, height);
                if (GUILayout.Button("Hide"))
                    specialScreenService.HideScreen(id);
                GUILayout.EndHorizontal();
            }
        }

        private float Slider(string label, float value, float max)
        {
            GUILayout.Label(string.Format("{0}: {1:0}", label, value));
            return GUILayout.HorizontalSlider(value, 0f, max);
        }
    }
}
