// The project's kinds of multi-display camera kept by GlobalCameraService: HUD cameras and game cameras.
namespace TellaDor.Services
{
    public enum MDCameraType { GAME, HUD }
}
