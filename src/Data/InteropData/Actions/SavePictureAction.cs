/*
 * Sends the user photo through the interop service and maps the result to eventContinue or
 * eventError. The handler raises the event directly with Fsm.Event instead of setting nextEvent,
 * so the base OnUpdate never fires an event or calls Finish for this action.
 */
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using TellaDor.Services.Interop;
using TellaDor.Services;
using DG.Tweening;
using TellaDor.Log;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Interop")]
	public class SavePictureAction : InteropFsmStateAction {
		private readonly string logTag = typeof(SavePictureAction).ToString();
		[UIHint(UIHint.Variable)]
		public FsmEvent eventContinue;// Continue
		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;// Error
		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;

		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: SavePictureAction");
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.SendUserPhoto(null);
		}

		void HandleOnInteropResult(IInterOpResult result)
		{
			InteropService.OnInteropResult -= HandleOnInteropResult;
			if(result.Success)
			{
				logger.Log(logTag, "Operation SavePictureAction successfull");
				logger.Log(logTag, "Raise " + eventContinue.Name);
				Fsm.Event(eventContinue);
			}
			else
            {
				logger.LogError(logTag, "Operation SavePictureAction fail");
				logger.Log(logTag, "Raise " + eventError.Name);
				// The failure popup is built from the result itself and stored before the error
				// event is raised, so the next state can show it.
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = result.ToPopupData();
				Fsm.Event(eventError);
             
            }
        }
	}
}
