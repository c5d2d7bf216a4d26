/*
 * Closes popups through the GUI service: all of them or only the newest, depending on the selected
 * mode, and then finishes.
 */
using TellaDor.Services;
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK GUIService")]
    public class GUIServiceClosePopupAction : GUIFsmStateAction
    {
        public POPUP_CLOSE_MODE CloseMode;

        public override void OnEnter()
        {
            base.OnEnter();

            switch (CloseMode)
            {
                case POPUP_CLOSE_MODE.ALL:
                    guiService.CloseAllPopups();
                    break;
                case POPUP_CLOSE_MODE.LAST:
                    guiService.CloseLastPopup();
                    break;
                // Any mode other than ALL, including one added later, falls back to closing only
                // the last popup.
                default:
                    guiService.CloseLastPopup();
                    break;
            }

            Finish();
        }
    }
}
