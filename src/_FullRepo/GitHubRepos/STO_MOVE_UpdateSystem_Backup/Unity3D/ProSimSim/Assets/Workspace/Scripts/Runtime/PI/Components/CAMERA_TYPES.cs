// The project's kinds of instructor camera button: the free camera, the driving camera and the external cameras.
namespace TellaDor.Services
{
    public enum CAMERA_TYPES
    {
        FREE_CAMERA,
        DRIVING_CAMERA,
        EXTERNAL_CAMERA
    }
}
