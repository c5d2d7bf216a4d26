// The camera states the interior presets are shown for (one per camera pivot kind).
namespace TellaDor.Services
{
    public enum TCameraState
    {
        DRIVING,
        EXTERNAL,
        CINEMATIC,
        SCENE,
        TRAFFIC
    }
}
