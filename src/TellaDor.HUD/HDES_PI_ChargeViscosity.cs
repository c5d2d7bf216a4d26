using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_ChargeViscosity: the Inspector-filled references of its HUD component (HCOM_PI_ChargeViscosity),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_ChargeViscosity : AbstractHComponentDescriptor
    {
        public Selectable LowViscositySelectable;
        public Selectable MidViscositySelectable;
        public Selectable HighViscositySelectable;
    }
}
