using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_TrafficIntensity: the Inspector-filled references of its HUD component (HCOM_PI_TrafficIntensity),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_TrafficIntensity : AbstractHComponentDescriptor
    {
        public Selectable noneTrafficButton;
        public Selectable fewTrafficButton;
        public Selectable mediumTrafficButton;
        public Selectable manyTrafficButton;
    }
}
