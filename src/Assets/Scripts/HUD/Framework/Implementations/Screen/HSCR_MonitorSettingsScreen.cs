/*
 * Settings screen fixed to monitor index 1 that draws no monitor background but still names the
 * lined background material.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HSCR_MonitorSettingsScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
