/*
 * Sessions screen on monitor index 1 whose monitor background is switched by the inspector-set
 * showMonitor flag, using the plain background material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HSCR_SimulatorSessions : AbstractHScreen // Note: AbstractHScreen
    {
        public bool showMonitor;
        public override bool MustShowMonitorBackground()
        {
            return showMonitor;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override int GetMonitorIndexForThisScreen()
        {
            return 1;
        }
    }
}
