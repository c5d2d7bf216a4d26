using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_BP_Lights: the Inspector-filled references of its HUD component (BPLightsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_BP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image DayBackground;
        public Image NightBackground;
        public Image DayFuelNeedle;
        public Image NightFuelNeedle;
    }
}
