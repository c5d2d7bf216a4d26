/*
 * Runs the logout interop call and raises eventContinue on success or eventError on failure,
 * through the base class's pending-event mechanism. On failure it also stores a popup with the
 * result's message in the FSM variable named by storeInteropResultsIn, before the event is raised.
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
	public class LogoutAction : InteropFsmStateAction {
		private readonly string logTag = typeof(LogoutAction).ToString();
		[UIHint(UIHint.Variable)]
		public FsmEvent eventContinue;// Continue
		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;// Error
		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: LogoutAction");
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.Logout();
		}

		void HandleOnInteropResult(IInterOpResult result)
		{
			InteropService.OnInteropResult -= HandleOnInteropResult;
			if(result.Success)
			{
				logger.Log(logTag, "Operation LogoutAction successfull");
				logger.Log(logTag, "Raise " + eventContinue.Name);
				nextEvent = eventContinue;
				
			}
			else
			{
				logger.LogError(logTag, "Operation LogoutAction fail");
				logger.Log(logTag, "Raise " + eventError.Name);
				var popup = ScriptableObject.CreateInstance<PopUpData>();
				// A result that has to interrupt gets a popup with no buttons; any other failure
				// gets one button.
				popup.buttons = result.HasToInterrupt ? 0 : 1;
				popup.message = result.Message;
				popup.title = "Error";
				Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
				nextEvent = eventError;
			}
		}
	}
}
