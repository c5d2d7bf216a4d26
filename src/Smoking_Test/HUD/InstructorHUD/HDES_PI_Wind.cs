using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_Wind: the Inspector-filled references of its HUD component (HCOM_PI_Wind),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_Wind : AbstractHComponentDescriptor
    {
        public Selectable FrontDirectionSelectable;
        public Selectable BackDirectionSelectable;
        public Selectable RightDirectionSelectable;
        public Selectable LeftDirectionSelectable;
        public Selectable NoneLevelSelectable;
        public Selectable LowLevelSelectable;
        public Selectable ModerateLevelSelectable;
        public Selectable HighLevelSelectable;
    }
}
