/*
 * Screen fixed to monitor index 0 that always draws the monitor background with the plain
 * background material.
 */
using UnityEngine;

namespace TellaDor.HUD
{

    public class HSCR_SocratesAndTelemetryScreen : AbstractHScreen // Note: AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen()
        {
            return 0;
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
