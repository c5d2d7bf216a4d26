/*
 * Free-practice screen that shows the monitor background only when the inspector-set
 * ShowMonitorBackground flag is on, using the lined background material.
 */
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_FreePractice : AbstractHScreen
    {
        public bool ShowMonitorBackground;
        [Inject]
        IConfiguration _configuration;
        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
