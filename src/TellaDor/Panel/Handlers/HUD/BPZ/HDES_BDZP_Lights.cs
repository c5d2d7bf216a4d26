using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_BDZP_Lights: the Inspector-filled references of its HUD component (BDZPLightsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_BDZP_Lights : AbstractHComponentDescriptor
    {
        public Image FrontLights;
        public Image BackLights;
    }
}
