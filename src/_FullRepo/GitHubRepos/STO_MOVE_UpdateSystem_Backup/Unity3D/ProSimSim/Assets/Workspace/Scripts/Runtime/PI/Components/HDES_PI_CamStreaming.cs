using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_CamStreaming: the Inspector-filled references of its HUD component (HCOM_PI_CamStreaming),
// which the screen finds by this type's full name in DescriptorsToHandler.xml: the player of the cabin camera's RTSP
// stream and the text shown instead when there is no stream.
namespace TellaDor.HUD
{
    public class HDES_PI_CamStreaming : AbstractHComponentDescriptor
    {
        public FoscamStreamPlayer PlayVlc;
        public Text infoText;
        public GameObject infoGO;
    }
}
