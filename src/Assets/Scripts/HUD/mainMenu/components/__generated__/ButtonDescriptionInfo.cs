using System;

// The project's event-hub message of a control button (accept, back...) that is selected: the title, description
// and sprites the exercise parameters component shows for it.
namespace TellaDor.HUD
{
    [Serializable]
    public class ButtonDescriptionInfo
    {
        public string Title;
        public string Description;
        public string Icon;
        public string MiniIcon;
        public string HeadBackground;
        public string TitleSeparator;
        public string FootBackground;
    }
}
