using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_Gasoline: the Inspector-filled references of its HUD component (TPGasolineHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_Gasoline : AbstractHComponentDescriptor
    {
        public Needle FuelNeedle;
        public Needle EngineTemperatureNeedle;
    }
}
