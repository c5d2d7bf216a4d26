/*
 * Runs a login through the interop service and turns its result into state-machine variables and a
 * next event. ExecuteInteropOperation makes fresh screen data and subscribes before calling Login.
 * HandleOnInteropResult stores the result, copies its code and message, fills the context and
 * screen data on success, and picks the next event. OnUpdate then exposes either an error popup or
 * the screen data, once per pending event, before deferring to the base update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using TellaDor.Log;
using TellaDor.Services.Interop;
using TellaDor.Services;
using DG.Tweening;
using TellaDor.Configuration;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Interop")]
	public class LoginAction : InteropFsmStateAction
	{
		/// <summary>
		/// Resolves to the namespace-qualified type name and tags every log line from this action.
		/// </summary>
		private readonly string logTag = typeof(LoginAction).ToString();

		[Tooltip("Variable with the result to view in the popup")]
		public FsmInt loginResultCode;
		public FsmString loginGroupErrorCode;
		public FsmString loginErrorCode;
		public FsmString loginResultMessage;
		public FsmEvent SuccessEvent;
		public FsmEvent LoginErrorEvent;
		public FsmEvent ScheduledEvent; // Scheduled out
		public FsmEnum LoginCode;
		public FsmObject LoginResponse;
		public FsmObject LoginError;	
		private ExerciseTemplate _template;

		FreePracticeScreenData fpsd;

		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: LoginAction");
			// A new instance per execution; HandleOnInteropResult fills its exercise lists and
			// OnUpdate later attaches the exercise configuration.
			fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.Login();
		}

		public override void OnUpdate()
		{
			if (nextEvent != null && !nextEventFired)
			{
				// Same three codes the handler tests, so the popup branch runs exactly for results
				// the handler routed to LoginErrorEvent.
				if (storedResult.ReturnCode != 0 || storedResult.ErrorCode != 0 || storedResult.ErrorGroup != 0)
				{
					loginGroupErrorCode.Value = storedResult.ErrorGroup.ToString();
					loginErrorCode.Value = storedResult.ErrorCode.ToString();
					var popup = ScriptableObject.CreateInstance<PopUpData>();
					// A result that must interrupt gets a popup with zero buttons; any other error
					// gets one.
					popup.buttons = storedResult.HasToInterrupt ? 0 : 1;
					popup.message = storedResult.Message;
					popup.title = "Error";
					LoginError.Value = popup;
				}
				else
				{
					// Reached only without errors, when the handler has already set _template.
					var exercise = new ExerciseConfiguration(_template);
					fpsd.ExerciseConfiguration = exercise;
					LoginResponse.Value = fpsd;
				}
			}
			base.OnUpdate();
		}

		void HandleOnInteropResult(IInterOpResult result)
		{
			bool isError = false;
			// Unsubscribes first so this handler runs only once per login call.
			InteropService.OnInteropResult -= HandleOnInteropResult;
			storedResult = result;
			LoginInteropResult r = (LoginInteropResult)result;
		
			loginResultCode.Value = result.ReturnCode;
			loginResultMessage.Value = result.Message;

			// Any nonzero code counts as an error; for example, ReturnCode 0, ErrorGroup 0 and
			// ErrorCode 3 gives true.
			isError = (r.ErrorCode != 0 || r.ErrorGroup != 0) || loginResultCode.Value != 0;
			if (!isError)
            {
				TellaDor.Services.LoginResponse loginResponse = r.PayLoad as TellaDor.Services.LoginResponse;
				// Set Values In Context
				if (ObjectUtil.IsNotNull(loginResponse.StudentProfile))
					BaseStudent.CloneStudent(ContextService.CurrentStudent, loginResponse.StudentProfile);

				if (ObjectUtil.IsNotNull(loginResponse.SessionID))
					ContextService.SetVariableValue<string>("SessionID", loginResponse.SessionID);

				this.fpsd.Exercises = loginResponse.exercises;
				this.fpsd.FreeExercise = loginResponse.freeExercise;

				// A successful login still goes to LoginErrorEvent unless there is a free exercise
				// or a scheduled exercise that carries a configuration.
				if (loginResponse.freeExercise != null || (loginResponse.scheduledExercise != null && loginResponse.scheduledExercise.ExerciseConfig != null))
				{
					switch (r.loginCodes)
					{
						case LOGIN_CODES.LOGIN_CONTINUE:
							nextEvent = SuccessEvent;
							ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
							break;
						case LOGIN_CODES.LOGIN_ERROR:
							nextEvent = LoginErrorEvent;
							break;
						case LOGIN_CODES.LOGIN_SCHEDULED:
							FillScheduledValues(loginResponse.scheduledExercise.ExerciseConfig);
							nextEvent = ScheduledEvent;
							// ProgrammedExercise is true only when the scheduled configuration
							// carries a session id.
							if (ObjectUtil.IsNotNull(loginResponse.scheduledExercise.ExerciseConfig.SessionID))
								ContextService.SetVariableValue<bool>("ProgrammedExercise", true);
							else
								ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
							break;
						// An unlisted login code logs a warning and is treated like
						// LOGIN_CONTINUE.
						default:
							logger.LogWarning(logTag, string.Format("Estado [{0}] no definido para la salida. Sale por Continue", r.loginCodes.ToString()));
							nextEvent = SuccessEvent;
							break;
					}
				}
				else
				{
					nextEvent = LoginErrorEvent;
				}
				// Runs for every non-error result, even when the event is LoginErrorEvent, and
				// always takes the first product exercise.
				_template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
			}
            else
            {
				nextEvent = LoginErrorEvent;
			}
		}
	}
}
