using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_IndicationsPanel: the Inspector-filled references of its HUD component (HCOM_IG_IndicationsPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_IndicationsPanel : AbstractHComponentDescriptor
    {
        public Text indicationText;
        public CanvasGroup indicationBody;
        public Image indicationImage;
    }
}
