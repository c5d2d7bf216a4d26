
// The project's IAnimDefinition: the public surface of AnimDefinition, which implements it.
namespace TellaDor.HUD
{
    public interface IAnimDefinition
    {
        string atlas { get; set; }
        string spritePrefix { get; set; }
        int minValue { get; set; }
        int maxValue { get; set; }
        ANIM_PLAYBACK_MODE playbackType { get; set; }
        float frameSeconds { get; set; }
    }
}
