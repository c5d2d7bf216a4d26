using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_DP_Failures: the Inspector-filled references of its HUD component (DPFailuresHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_DP_Failures : AbstractHComponentDescriptor
    {
        public Image EngineOilPressureWarning;
        public Image Battery;
        public Image TipperPositionFailure;
        public Image TransmissionFailure;
        public Image EngineFailure;
        public Image TransmissionOilFilterFailure;
        public Image AirPressureWarning;
        public Image WaterOverheating;
        public Image Caution;
    }
}
