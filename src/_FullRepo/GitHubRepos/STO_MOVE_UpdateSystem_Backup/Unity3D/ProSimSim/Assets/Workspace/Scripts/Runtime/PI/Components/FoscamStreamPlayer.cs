using UnityEngine;

// The project's player of the Foscam cabin camera stream on the instructor panel (the descriptor's PlayVlc): it is
// handed the RTSP address to open and told when to stop. The video decoding itself was VLC's (a native library this
// copy of the project does not carry): this component keeps which stream is open and shows its surface while it plays.
namespace TellaDor.HUD
{
    public class FoscamStreamPlayer : MonoBehaviour
    {
        public GameObject videoSurface;

        private string streamUrl;

        public void PlayFoscam(string url)
        {
            streamUrl = url;
            if (videoSurface != null)
                videoSurface.SetActive(true);
        }

        public void StopFoscam()
        {
            streamUrl = null;
            if (videoSurface != null)
                videoSurface.SetActive(false);
        }
    }
}
