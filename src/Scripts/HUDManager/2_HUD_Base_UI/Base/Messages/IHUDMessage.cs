// The project's HUD message: text with an optional icon from an atlas and a time to hide it.
namespace TellaDor.HUD
{
    public interface IHUDMessage
    {
        string message { get; set; }
        string icon { get; set; }
        string atlas { get; set; }
        float hideAt { get; set; }
    }
}
