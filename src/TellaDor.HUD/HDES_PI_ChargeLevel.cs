using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_ChargeLevel: the Inspector-filled references of its HUD component (HCOM_PI_ChargeLevel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_ChargeLevel : AbstractHComponentDescriptor
    {
        public Selectable Charge00Button;
        public Selectable Charge25Button;
        public Selectable Charge50Button;
        public Selectable Charge75Button;
        public Selectable Charge100Button;
    }
}
