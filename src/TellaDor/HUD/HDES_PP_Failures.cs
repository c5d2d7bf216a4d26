using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_PP_Failures: the Inspector-filled references of its HUD component (PPFailuresHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PP_Failures : AbstractHComponentDescriptor
    {
        public Image OilFailure;
        public Image FuelFailure;
        public Image MotorPreheating;
        public Image OverHeatedMotor;
        public Image MotorFailure;
        public Image LightFailure;
        public Image Airbag;
    }
}
