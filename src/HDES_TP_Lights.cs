using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_Lights: the Inspector-filled references of its HUD component (TPLightsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FullBeamLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image PositionLights;
        public Image Warning;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image lightsFailure;
        public Image RPMBackground;
        public Image DayBackground;
        public Image NightBackground;
        public Image CentralPanelBus;
        public Image CentralPanelTruck;
    }
}
