using TellaDor.Configuration;

// The project's event-hub message of an exercise parameter button whose shown option changed: the option itself
// (an ExerciseParamValue), published so that the parameters component stores it and shows its description.
namespace TellaDor.HUD
{
    public class RefreshParamValues : ExerciseParamValue
    {
        public RefreshParamValues(string id, string title, string description, string value, string showValueAs,
                                  string icon, string miniIcon, string atlas, Param[] additionalInfo, string headBackground)
            : base(id, title, description, value, showValueAs, icon, atlas, additionalInfo)
        {
            MiniIcon = miniIcon;
            HeadBackground = headBackground;
        }
    }
}
