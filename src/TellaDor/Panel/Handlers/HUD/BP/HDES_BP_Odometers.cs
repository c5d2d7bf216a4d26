using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_BP_Odometers: the Inspector-filled references of its HUD component (BPOdometersBikeHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_BP_Odometers : AbstractHComponentDescriptor
    {
        public LedBikeKilometer DistanceTraveled;
        public LedExtendedBikeKilometer Odometer;
    }
}
