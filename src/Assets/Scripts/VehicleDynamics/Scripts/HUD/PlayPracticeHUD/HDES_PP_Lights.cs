using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PP_Lights: the Inspector-filled references of its HUD component (PPLightsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image Warning;
        public Image FullBeamLights;
        public Image PositionLights;
        public Image LeftBlinker;
        public Image RightBlinker;
    }
}
