/*
 * Exposes the confirmation menu's outputs and events to the editor, but its interop operation only
 * logs. It starts no call and sets no nextEvent, so the base OnUpdate never raises an event or
 * finishes the action.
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
using TellaDor.Configuration;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Session Confirmation")]
	public class SessionConfirmationAction : InteropFsmStateAction{

		private readonly string logTag = typeof(LoginAction).ToString();
		[Tooltip("Output behavior confirmation menu")]
		public FsmBool programmedExercise;
		public FsmEvent AcceptEvent;
		public FsmEvent BackEvent;
		public FsmObject LoginResponse;
		public FsmObject LoginError;

		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: SessionConfirmationAction");
		}
	}
}
