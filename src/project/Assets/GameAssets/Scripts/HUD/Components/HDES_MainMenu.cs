using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_MainMenu: the Inspector-filled references of its HUD component (HCOM_MainMenu),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_MainMenu : AbstractHComponentDescriptor
    {
        public Selectable FreePracticeSelectable;
        public Selectable TeachingPlanSelectable;
        public Selectable DisconnectSelectable;
    }
}
