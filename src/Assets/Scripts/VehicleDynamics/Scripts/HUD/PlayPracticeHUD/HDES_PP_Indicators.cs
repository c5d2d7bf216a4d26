using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PP_Indicators: the Inspector-filled references of its HUD component (PPIndicatorsHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PP_Indicators : AbstractHComponentDescriptor
    {
        public Image HandBrake;
        public Image ABS;
        public Image ESP;
        public Image ASR;
        public Image ASREngaged;
        public Image ESPEngaged;
        public Image TirePressure;
        public Image StabilitySensor;
        public Image Differential;
        public Image Block1;
        public Image WheelFL;
        public Image WheelFR;
        public Image WheelBL;
        public Image WheelBR;
        public Image Transfer4H;
        public Image Transfer4L;
        public Image Transfer2H;
        public Image Block2;
        public Image Belt;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image ClutchBroken;
        public Image WheelMisalingnment;
        public Text PartialKm;
        public Text Km;
        public LedLitres CurrentFuelConsumption;
        public LedLitres AverageFuelConsumption;
    }
}
