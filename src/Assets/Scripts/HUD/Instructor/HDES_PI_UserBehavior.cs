using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_UserBehavior: the Inspector-filled references of its HUD component (HCOM_PI_UserBehavior),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_UserBehavior : AbstractHComponentDescriptor
    {
        public Selectable NoneBreathalyzerSelectable;
        public Selectable LowBreathalyzerSelectable;
        public Selectable MediumBreathalyzerSelectable;
        public Selectable HighBreathalyzerSelectable;
        public Selectable NoneTirednessSelectable;
        public Selectable MediumTirednessSelectable;
        public Selectable HighTirednessSelectable;
    }
}
