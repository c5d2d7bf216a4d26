/*
 * Shows a waiting popup with the configured prefab and title, then finishes right away instead of
 * waiting for the popup to close.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK GUIService")]
    public class GUIServiceShowProgressPopupAction : GUIFsmStateAction
    {
        public string popupPrefabNameID = "InterludePopupPrefab";
        public string titleLocKey = "ws_generic_waitingforresponse";

        public override void OnEnter()
        {
            base.OnEnter();
            PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));
            // The title holds the localization key itself; it is not resolved here.
            _popupData.title = titleLocKey;
            guiService.ShowPopup(_popupData, popupPrefabNameID, POPUP_CLOSE_MODE.ALL);
            Finish();
        }
    }
}
