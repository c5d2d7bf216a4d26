using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_ObserverPanel: the Inspector-filled references of its HUD component (HCOM_IG_ObserverPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_ObserverPanel : AbstractHComponentDescriptor
    {
        public LedLoeaderTachometer rpm;
        public CanvasGroup RetarderCanvas;
        public Text RetarderText;
        public LedGear gears;
        public LedGear littleGear;
        public LedKilometer velocity;
    }
}
