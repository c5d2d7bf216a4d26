using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_WeatherModifiers: the Inspector-filled references of its HUD component (HCOM_PI_WeatherModifiers),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_WeatherModifiers : AbstractHComponentDescriptor
    {
        public Selectable ChainsSelectable;
        public Toggle LatAdherenceSelectable;
        public Selectable DustCloudButton;
        public Toggle FogButton;
        public Toggle AquaplaningButton;
        public Toggle DegradedAsphaltButton;
        public Toggle OilButton;
    }
}
