using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_BP_RPM: the Inspector-filled references of its HUD component (BPRPMBikeHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_BP_RPM : AbstractHComponentDescriptor
    {
        public Needle RPMNeedle;
    }
}
