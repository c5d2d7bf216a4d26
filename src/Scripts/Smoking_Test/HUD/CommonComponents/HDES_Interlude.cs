using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_Interlude: the Inspector-filled references of its HUD component (HCOM_Interlude),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_Interlude : AbstractHComponentDescriptor
    {
        public Text messageLabel;
    }
}
