using UnityEngine;
using UnityEngine.UI;
using TellaDor.Configuration;

// The project's HUD descriptor HDES_ExerciseParameters: the Inspector-filled references of its HUD component (HCOM_ExerciseParameters),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_ExerciseParameters : AbstractHComponentDescriptor
    {
        /// <summary>A parameter shown in the summary: its icon and the value the student chose.</summary>
        [System.Serializable]
        public class ParameterSlot
        {
            public Image parameterImage;
            public ExerciseParamValue parameterValue;
        }

        public Text DescriptionRowHeaderLabel;
        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamMiniSprite;
        public Image HeadBackground;
        public Image TitleSeparator;
        public Image FootBackground;
        public Image ParamSprite;
        public Image CategoryImage;
        public Text[] DescriptionsRowLabel;
        public Text[] DescriptionsRowText;
        public GameObject ParamDataButton;
        public ParameterSlot DayTimeInScene;
        public ParameterSlot WeatherInScene;
        public ParameterSlot WindIntensityInScene;
        public ParameterSlot WindDirectionInScene;
        public ParameterSlot TrafficIntensityInScene;
        public ParameterSlot SnowThicknessInScene;
        public ParameterSlot TimeInScene;
        public ParameterSlot SpawnPointInScene;
        public ParameterSlot ChargeTypeInVehicle;
        public ParameterSlot ChargeLevelInVehicle;
        public ParameterSlot ChargeViscosityInVehicle;
        public ParameterSlot ChargePositionInVehicle;
        public ParameterSlot LateralChargePositionInVehicle;
        public ParameterSlot VerticalChargePositionInVehicle;
        public ParameterSlot LongitudinalChargePositionInVehicle;
        public ParameterSlot TransmissionTypeInVehicle;
        public ParameterSlot AbsInVehicle;
        public ParameterSlot AsrInVehicle;
        public ParameterSlot EspInVehicle;
        public ParameterSlot SpeedLimiterInAdvVehicle;
        public ParameterSlot CruiseSpeedInAdvVehicle;
        public ParameterSlot BlindSpotInAdvVehicle;
        public ParameterSlot ParkingSensorInAdvVehicle;
        public ParameterSlot ChainsInVehicle;
        public ParameterSlot InclinometerInVehicle;
        public ParameterSlot BreathalyzerInUser;
        public ParameterSlot TirednessInUser;
        public ParameterSlot SceneInScene;
        public ParameterSlot VehicleInVehicle;
        public ParameterSlot WeatherIntensityInScene;
    }
}
