using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_LP_BasicParameters: the Inspector-filled references of its HUD component (HCOM_LP_BasicParameters),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_LP_BasicParameters : AbstractHComponentDescriptor
    {
        public Bar BatteryStatus;
        public Bar WaterTemperature;
        public Bar Fuel;
        public LedKilometer Speed;
        public LedKilometer Height;
        public ArrayLedTimer TimeTravel;
    }
}
