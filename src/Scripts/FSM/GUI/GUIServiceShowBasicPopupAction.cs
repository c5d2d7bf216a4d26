/*
 * Shows a popup through the GUI service from localisation keys and button flags, then waits for
 * its close callback. That callback sends the accept or cancel event, can close the popup and
 * finishes the action.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory ("SMK GUIService")]
    public class GUIServiceShowBasicPopupAction : GUIFsmStateAction
	{
        public string titleLocKey;
        public string descriptionLocKey;
        public bool showAcceptButton;
        public bool showCancelButton;
        [HutongGames.PlayMaker.Tooltip("Close at the time of the variable.")]
        public FsmFloat closeAtVar;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent acceptEvent;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent cancelEvent;
        public string popupPrefabNameID="DefaultBlockPopupPrefab";
        public POPUP_CLOSE_MODE closePreviousPopups;
        public bool closeWhenActionFinish;

        public override void OnEnter ()
		{
			base.OnEnter ();

            PopUpData _popupData = (PopUpData)ScriptableObject.CreateInstance (typeof(PopUpData));
			_popupData.title = titleLocKey;
            _popupData.message = descriptionLocKey;
			_popupData.closeAt = closeAtVar.Value;

            // Buttons are packed as bits: accept adds 1 and cancel adds 2. So accept alone gives
            // 1, cancel alone 2, both 3 and neither 0.
            int _acceptButton = showAcceptButton ? 1 : 0;
            int _cancelButton = showCancelButton ? 1 : 0;
            _popupData.buttons = _acceptButton + (_cancelButton == 1 ? 2 : 0);

           
            guiService.ShowPopup((IPopupData)_popupData, popupPrefabNameID, CloseFunction, closePreviousPopups);
		}

		/// <summary>
		/// Other close values send no event but still reach the optional close and Finish. Finish
		/// is called only here, so the action stays active until the popup reports a result.
		/// </summary>
		bool CloseFunction (string val)
		{
			switch (val) {
			case PopUpData.POPUP_ACCEPT:
                Fsm.Event(acceptEvent);
				break;
			case PopUpData.POPUP_CANCEL:
                Fsm.Event(cancelEvent);
				break;
			}
            if(closeWhenActionFinish)
                guiService.CloseLastPopup();
            Finish();
            return false;
		}
	}
}
