using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_RPM: the Inspector-filled references of its HUD component (TPRPMHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_RPM : AbstractHComponentDescriptor
    {
        public Needle RPMNeedle;
        public Image[] RPMBar;
        public float startNumberRPMAnimation;
    }
}
