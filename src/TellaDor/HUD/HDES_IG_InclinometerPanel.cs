using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_InclinometerPanel: the Inspector-filled references of its HUD component (PPInclinometerHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_InclinometerPanel : AbstractHComponentDescriptor
    {
        public Image Pitching;
        public Image Rolling;
    }
}
