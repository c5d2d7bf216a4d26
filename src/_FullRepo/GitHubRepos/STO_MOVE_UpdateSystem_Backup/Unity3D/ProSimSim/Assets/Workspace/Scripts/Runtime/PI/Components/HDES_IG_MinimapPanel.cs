using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_MinimapPanel: the Inspector-filled references of its HUD component (HCOM_IG_MinimapPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_MinimapPanel : AbstractHComponentDescriptor
    {
        public Canvas miniMapCanvas;
        public GameObject Background;
        public GameObject DragArea;
    }
}
