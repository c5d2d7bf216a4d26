using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_PressionHeatBatteryOthers: the Inspector-filled references of its HUD component (codigo_1),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
    {
        public Image BatteryFailure;
        public Image OilFailure;
        public Image BrokenWheel;
        public Image BrokenRearview;
        public Image FuelFailure;
        public Image LowCooling;
        public Image MotorPreheating;
        public Image MotorOilPressure;
        public Image OverHeatedMotor;
        public Image MotorFailure;
        public Needle HeatNeedle;
        public Needle BarNeedle;
        public Image OilOkLogo;
        public Image[] OilOKLevel;
        public Image BatteryOkLogo;
        public Image[] BatteryOkLevel;
    }
}
