/*
 * Shows frames per second in a UI text, counting frames over 0.1-second windows of real time and
 * colouring the value by threshold.
 */
using FENVENIA.FileManager;

using UnityEngine;
using UnityEngine.UI;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class FPSWindow : MonoBehaviour
    {
        private const float fpsMeasurePeriod = 0.1f;
        private int fpsAccumulator = 0;
        private float fpsNextPeriod = 0f;
        private int currentFps;

        public Text text;

        void Start()
        {
            // Window boundaries advance from here in fixed steps, keeping them on a steady grid.
            fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        }

        void Update()
        {
            fpsAccumulator++;
            if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                Calculate();
            }

            PrintWindow();
        }

        private void Calculate()
        {
            // Frames counted in one window divided by its length, e.g. 9 frames gives 90 FPS.
            currentFps = (int)(fpsAccumulator / fpsMeasurePeriod);
            fpsAccumulator = 0;
            fpsNextPeriod += fpsMeasurePeriod;
        }

        protected void PrintWindow()
        {
            string stats = string.Format(
                " {0} FPS \n",
                currentFps);

            text.text = stats;
            text.color = GetColor();
        }

        Color GetColor()
        {
            // Below 60 is red, 60 to 74 yellow, 75 and up green.
            if (currentFps < 60f)
                return Color.red;
            else if (currentFps < 75f)
                return Color.yellow;
            else
                return Color.green;
        }
    }
}
