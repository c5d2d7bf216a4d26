using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_DistanceObstacles: the Inspector-filled references of its HUD component (HCOM_PI_DistanceObstacles),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_DistanceObstacles : AbstractHComponentDescriptor
    {
        public Selectable easyDistanceButton;
        public Selectable immediateDistanceButton;
        public Selectable difficultDistanceButton;
    }
}
