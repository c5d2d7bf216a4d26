using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;

// The project's HUD descriptor HDES_PI_CameraButton: the Inspector-filled references of its HUD component (HCOM_PI_CameraButton),
// which the screen finds by this type's full name in DescriptorsToHandler.xml.
namespace TellaDor.HUD
{
    public class HDES_PI_CameraButton : AbstractHComponentDescriptor
    {
        public bool IsCloneButton;
        public CAMERA_TYPES CameraButtonType;
        public APPLY_ON_CAMERA ApplyOnCamera;
        public bool ShowStudentCamera;
    }
}
