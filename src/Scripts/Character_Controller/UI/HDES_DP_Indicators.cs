using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_DP_Indicators: the Inspector-filled references of its HUD component (DPIndicatorsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_DP_Indicators : AbstractHComponentDescriptor
    {
        public Bar FuelBar;
        public Bar WaterTemperatureBar;
        public Bar ConverterOilTemperatureBar;
        public Bar HydraulicOilTemperatureBar;
        public Bar Retarder;
        public Bar RetarderOilTemperature;
        public Image RetarderIcon;
    }
}
