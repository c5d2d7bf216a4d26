/*
 * Builds a new PopUpData from the Title and Message strings, stores it in the PopupDataContainer
 * object variable and finishes in the same frame. Each entry creates a fresh instance.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceCreatePopupDataAction : GUIFsmStateAction
	{
		[HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
		public string Title;
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public string Message;
        public FsmObject PopupDataContainer;

		public override void OnEnter ()
		{
			PopUpData _popupData = ScriptableObject.CreateInstance<PopUpData> ();
            _popupData.title = Title;
            _popupData.message = Message;
			PopupDataContainer.Value = _popupData;
			Finish ();
		}
	}
}
