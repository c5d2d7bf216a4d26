using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_Velocity: the Inspector-filled references of its HUD component (TPVelocityHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_Velocity : AbstractHComponentDescriptor
    {
        public Needle VelocityNeedle;
    }
}
