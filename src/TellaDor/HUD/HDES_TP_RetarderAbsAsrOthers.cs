using UnityEngine;
using UnityEngine.UI;

// The project's HUD descriptor HDES_TP_RetarderAbsAsrOthers: the Inspector-filled references of its HUD component (TPRetarderABSAndOthersHandler),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_TP_RetarderAbsAsrOthers : AbstractHComponentDescriptor
    {
        public Image HandBrake;
        public Image ASR;
        public Image ABS;
        public Image ESP;
        public Image ASREngaged;
        public Image ESPEngaged;
        public Image DifferentialLock;
        public Image StopRequestedCommon;
        public Image StopRequestedHandicapped;
        public Image TirePressure;
        public Image StabilitySensor;
        public Image LockedDoors;
        public Image Belt;
        public Image Wiper;
        public Image AdditionalInfoFrame;
        public Image ServiceBrake;
        public Image SteeringSystemFailure;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image ClutchBroken;
        public Image WheelMisalingnment;
        public Image RetarderLogo;
        public Image[] RetarderLevels;
    }
}
