// The project's small enums: HUD sprite animation playback (loop, or play once), the camera state a pivot type maps
// to, the Training-Manager editor camera mode, and the replay file format version.
namespace TellaDor.HUD
{
    public enum ANIM_PLAYBACK_MODE { ONCE, LOOP }
}

namespace TellaDor.Services
{
    public enum TCameraState { DRIVING, EXTERNAL, CINEMATIC, SCENE, TRAFFIC }

    public enum TmCameraModes { Mode3D, Mode2D }
}

namespace TellaDor.Services.Replay
{
    public enum ReplayVersion { v0 }
}
