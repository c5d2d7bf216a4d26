using System;
using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor of the instructor's vehicle telemetry panel (HCOM_PI_VehicleTelemetry): the common
// lamps, the consumption panels, and one panel per kind of vehicle (car, truck, bus, snowplow, motorbike, pickup,
// mining), each marked Available when the product has that vehicle.
namespace TellaDor.HUD
{
    public class HDES_PI_VehicleTelemetry : AbstractHComponentDescriptor
    {
        [Serializable]
        public class MainIndicators
        {
            public Image WarningImage;
            public Image PositionBeamImage;
            public Image FrontFogImage;
            public Image BeltImage;
            public Image BrakeImage;
            public Image WiperImage;
        }

        [Serializable]
        public class MainMSIndicators
        {
            public Image WarningImage;
            public Image BeltImage;
            public Image BrakeImage;
            public Image WiperImage;
        }

        [Serializable]
        public class MainSliders
        {
            public Slider DegreeRotationSlider;
            public Text DegreeRotationText;
            public Slider RPMSlider;
            public Text RPMValueText;
            public Slider SpeedSlider;
            public Text SpeedValueText;
        }

        [Serializable]
        public class OnboardTechnologies
        {
            public Image ESPImage;
            public Image ESPRunningImage;
            public Image ABSImage;
            public Image ASRImage;
            public Image ASRRunningImage;
        }

        [Serializable]
        public class CarTelemetryPanel
        {
            public bool Available;
            public MainIndicators BasicIndicatorsImages;
            public MainSliders BasicSliders;
            public OnboardTechnologies OnboardTechnologiesImages;
        }

        [Serializable]
        public class TruckTelemetryPanel : CarTelemetryPanel
        {
            public Image DifferentialLockImage;
            public Image OpenningBoxImage;
            public Text RetarderText;
        }

        [Serializable]
        public class BusTelemetryPanel : CarTelemetryPanel
        {
            public Image DoorImage;
            public Image RampImage;
            public Text RetarderText;
        }

        [Serializable]
        public class SnowplowTelemetryPanel
        {
            public bool Available;
            public MainIndicators BasicIndicatorsImages;
            public OnboardTechnologies OnboardTechnologiesImages;
            public Text RetarderText;
            public Image BeaconLightImage;
            public Image FloatingModeImage;
            public Image SpreaderSystemImage;
            public Slider SaltSpreaderSlider;
            public Text SaltSpreaderText;
            public Slider ShovelHeightSlider;
            public Text ShovelHeightText;
            public Slider TurningShovel1Slider;
            public Text TurningShovel1Text;
            public Slider TurningShovel2Slider;
        }

        [Serializable]
        public class MotorbikeTelemetryPanel
        {
            public bool Available;
            public MainSliders BasicSliders;
            public OnboardTechnologies OnboardTechnologiesImages;
            public Image MotorFailureImage;
            public Image NeutralImage;
            public Image NoFuelImage;
        }

        [Serializable]
        public class PickupTelemetryPanel
        {
            public bool Available;
            public MainIndicators BasicIndicatorsImages;
            public OnboardTechnologies OnboardTechnologiesImages;
            public Image DifferentialBlock;
            public Image FourH;
            public Image FourL;
            public Image TwoH;
            public Image RotaryLight;
            public Slider Pitching;
            public Text PitchingValueText;
            public Slider Rolling;
            public Text RollingValueText;
            public Slider RPMSlider;
            public Text RPMValueText;
        }

        [Serializable]
        public class MineSimTelemetryPanel
        {
            public bool Available;
            public MainMSIndicators BasicIndicatorsImages;
            public MainSliders BasicSliders;
            public Text RetarderText;
        }

        /// <summary>The panel's canvas group (the component dims it and blocks it while there is no telemetry).</summary>
        public new CanvasGroup RootPanel;

        public GameObject ConsumptionInLetersPerHundredPanel;
        public Toggle ConsumptionInLetersPerHundredToggle;
        public GameObject ConsumptionInKmPerLeterPanel;
        public Toggle ConsumptionInKmPerLeterToggle;

        public Image DippedBeamImage;
        public Image MainBeamImage;
        public Image LeftBlinkerImage;
        public Image RightBlinkerImage;
        public Text GearText;

        public CarTelemetryPanel CarPanel;
        public TruckTelemetryPanel TruckPanel;
        public BusTelemetryPanel BusPanel;
        public SnowplowTelemetryPanel SnowplowPanel;
        public MotorbikeTelemetryPanel MotorbikePanel;
        public PickupTelemetryPanel PickupPanel;
        public MineSimTelemetryPanel MineSimPanel;
    }
}
