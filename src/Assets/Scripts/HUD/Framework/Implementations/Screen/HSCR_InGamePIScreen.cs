/*
 * In-game screen fixed to monitor index 1 that always draws the monitor background with the plain
 * background material.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HSCR_InGamePIScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
        }

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }
}
