/*
 * Every frame, writes the XR GPU time of the last frame, the presented frame count and the dropped
 * frame count into a UI text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

namespace FENVENIA.PerformanceDebugger.VR.Windows
{
    public class VrStatsWindow : MonoBehaviour
    {
        public Text text;

        void Update()
        {
            PrintWindow();
        }

        protected void PrintWindow()
        {
            int framesDropped = 0;
            // Each counter starts at zero and is filled by its TryGet call through the out
            // parameter.
            XRStats.TryGetDroppedFrameCount(out framesDropped);

            int framesPresent = 0;
            XRStats.TryGetFramePresentCount(out framesPresent);

            float gpuTimeLastFrame = 0.0f;
            XRStats.TryGetGPUTimeLastFrame(out gpuTimeLastFrame);

            string stats = string.Format(
                " {0} GPU Last Frame \n {1} Frame Count \n {2} Dropped Count \n",
                gpuTimeLastFrame,
                framesPresent,
                framesDropped);

            text.text = stats;
        }
    }
}
