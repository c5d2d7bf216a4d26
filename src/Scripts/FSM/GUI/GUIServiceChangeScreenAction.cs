/*
 * Switches the GUI to the screen named in the inspector and finishes whether or not the switch
 * succeeds.
 */
using System;
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK GUIService")]
    public class GUIServiceChangeScreenAction : GUIFsmStateAction
    {
        public string ScreenNameID;
        public FsmObject ScreenData;
        private const string LOG_TAG = "GUIServiceChangeScreenAction";

        public override void OnEnter()
        {
            base.OnEnter();
            try
            {

                // When the FSM object holds data, it goes to the overload that takes data;
                // otherwise the name-only overload is used.
                if (ScreenData.Value != null)
                {
                    var _screenData = (object)ScreenData.Value;
                    logger.Log(LOG_TAG, "Changing to " + ScreenNameID);
                    guiService.ChangeScreen(ScreenNameID, _screenData);
                }
                else
                {
                    logger.Log(LOG_TAG, "Changing to " + ScreenNameID);
                    guiService.ChangeScreen(ScreenNameID);
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                logger.LogError(logTag, ex.Message);
            }
            Finish();
        }
    }
}
