using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PI_ChargePosition: the Inspector-filled references of its HUD component (HCOM_PI_ChargePosition),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_ChargePosition : AbstractHComponentDescriptor
    {
        public Selectable LongitudinalChargeFrontalButton;
        public Selectable LongitudinalChargeCenterButton;
        public Selectable LongitudinalChargeBackButton;
        public Selectable LateralChargeLeftButton;
        public Selectable LateralChargeCenterButton;
        public Selectable LateralChargeRightButton;
        public Selectable VerticalChargeTopButton;
        public Selectable VerticalChargeUniformButton;
        public Selectable VerticalChargeBottomButton;
    }
}
