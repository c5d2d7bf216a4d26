/*
 * Replay screen fixed to monitor index 1 that draws no monitor background and names the plain
 * background material.
 */
using UnityEngine;
#pragma warning disable 618

namespace TellaDor.HUD
{
    public class HSCR_ReplayScreen : AbstractHScreen // Note: AbstractHScreen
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
            return "mat_background";
        }
    }
}
