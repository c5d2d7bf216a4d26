using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_OnboardTechnology: the Inspector-filled references of its HUD component (HCOM_TP_OnboardTechnology),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_OnboardTechnology : AbstractHComponentDescriptor
    {
        public Image TempomatArtImage;
        public LedKilometer LimiterSpeed;
        public LedKilometer CruiseControlSpeed;
        public Image CruiseControlImage;
        public Image LimiterImage;
    }
}
