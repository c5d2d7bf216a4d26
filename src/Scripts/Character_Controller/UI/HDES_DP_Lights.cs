using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_DP_Lights: the Inspector-filled references of its HUD component (DPLightsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_DP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image CrossLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image LeftBlinker;
        public Image RightBlinker;
    }
}
