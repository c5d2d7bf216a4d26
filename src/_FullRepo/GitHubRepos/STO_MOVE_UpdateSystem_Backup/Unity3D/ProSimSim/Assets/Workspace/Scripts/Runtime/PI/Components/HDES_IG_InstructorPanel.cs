using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_IG_InstructorPanel: the Inspector-filled references of its HUD component (HCOM_IG_InstructorPanel),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_IG_InstructorPanel : AbstractHComponentDescriptor
    {
        public Image handBrake;
        public LedGear gears;
        public LedGear littleGear;
        public LedKilometer velocity;
    }
}
