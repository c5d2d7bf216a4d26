/*
 * Shows a popup whose data comes from an FSM object variable, adding button flags and an optional
 * prefab id. The popup's close result is turned into accept or cancel events.
 */
using TellaDor.Services;
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{

    [ActionCategory("SMK GUIService")]
    public class GUIServiceShowPopupAction : GUIFsmStateAction
    {
        public string popupPrefabNameID;
        public POPUP_CLOSE_MODE closeMode;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent acceptEvent;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent cancelEvent;
        public bool showAcceptButton;
        public bool showCancelButton;

        public bool closeOnClick;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmVar popupData;

        public override void OnEnter()
        {
            base.OnEnter();
            // The variable is looked up by the name stored in popupData. When it holds no object,
            // a fresh PopUpData is made so the popup can still show.
            Object _data = Fsm.Variables.GetFsmObject(popupData.variableName).Value;
            PopUpData _popupData = (_data != null) ? (PopUpData)_data : (PopUpData)ScriptableObject.CreateInstance(typeof(PopUpData));

            if (_popupData != null)
            {
                int _acceptButton = showAcceptButton ? 1 : 0;
                int _cancelButton = showCancelButton ? 1 : 0;
                // Accept adds 1 and cancel adds 2, so both give 3. This overwrites any buttons
                // value already held by the variable's data.
                _popupData.buttons = _acceptButton + (_cancelButton == 1 ? 2 : 0);

                // A null or empty prefab id picks the service overload that takes no prefab name.
                if (string.IsNullOrEmpty(popupPrefabNameID))
                {
                    guiService.ShowPopup(_popupData, CloseFunction, closeMode);
                }
                else
                {
                    guiService.ShowPopup(_popupData, popupPrefabNameID, CloseFunction, closeMode);
                }
            }
        }

        /// <summary>
        /// Accept and cancel only send their events, and only other close values call Finish.
        /// </summary>
        bool CloseFunction(string val)
        {
            switch (val)
            {
                case PopUpData.POPUP_ACCEPT:
                    Fsm.Event(acceptEvent);
                    break;
                case PopUpData.POPUP_CANCEL:
                    Fsm.Event(cancelEvent);
                    break;
                default:
                    Finish();
                    break;
            }
            if (closeOnClick)
                guiService.CloseLastPopup();
            return false;
        }
    }
}
