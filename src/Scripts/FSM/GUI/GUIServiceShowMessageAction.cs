/*
 * Shows a HUD message built from a localization key. The key is wrapped in an interlude message
 * object and handed to the GUI service through its IHUDMessage interface.
 */
using TellaDor.Services;
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK GUIService")]
    public class GUIServiceShowMessageAction : GUIFsmStateAction
    {
        public string messageLocKey;

        public override void OnEnter()
        {
            base.OnEnter();
            InterludeMessageData _interludeMessageData = new InterludeMessageData(messageLocKey);

            IHUDMessage _hudMessageData = _interludeMessageData;
            guiService.ShowMessage(_hudMessageData);

            Finish();
        }
    }
}
