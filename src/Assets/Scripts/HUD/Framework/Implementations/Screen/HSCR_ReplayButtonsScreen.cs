/*
 * Replay button screen fixed to monitor index 2 with no monitor background. It names the lined
 * background material.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HSCR_ReplayButtonsScreen : AbstractHScreen
    {

        public override int GetMonitorIndexForThisScreen()
        {
            return 2;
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
