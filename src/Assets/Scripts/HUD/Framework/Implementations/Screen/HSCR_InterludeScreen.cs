/*
 * Declares InterludeData, an empty PopUpData subtype, and an interlude screen that always draws
 * the monitor background with the lined material. Its ShowScreen only calls the base, which
 * gathers the message-capable child components that message calls go to.
 */
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;
#pragma warning disable 618


namespace TellaDor.HUD
{
    public class InterludeData : PopUpData
    {
    }

    public class HSCR_InterludeScreen : AbstractHScreenWithMessagingSupport  // Note: AbstractHScreenWithMessagingSupport
    {

        #region Implementation

        /// <summary>
        /// Initialize the screen with any data.
        /// </summary>
        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);
        }

        #endregion

        public override bool MustShowMonitorBackground()
        {
            return true;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
