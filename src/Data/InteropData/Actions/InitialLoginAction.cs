/*
 * Starts the initial login call when the FSM state is entered and turns its asynchronous result
 * into one of five FSM events. The base class calls ExecuteInteropOperation from OnEnter. The
 * result handler unsubscribes itself, keeps the result and picks nextEvent from the return code,
 * the success flag and the login payload. Along the way it stores student, session and exercise
 * data in the context. On the next update this class fills the popup or LoginResponse variable,
 * and then the base OnUpdate raises the chosen event once and finishes the action.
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
	public class InitialLoginAction : InteropFsmStateAction {
		private readonly string logTag = typeof(InitialLoginAction).ToString();
		[UIHint(UIHint.Variable)]
		public FsmInt responseResult;// Result
		[UIHint(UIHint.Variable)]
		public FsmEvent eventSendToLogin;
		[UIHint(UIHint.Variable)]
		public FsmEvent eventSendToMainMenu;// Freepractice out
		[UIHint(UIHint.Variable)]
		public FsmEvent eventSendToConfirmation;// Scheduled out
		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;
		[UIHint(UIHint.Variable)]
		public FsmEvent eventSendToLogout;// Logout
		public FsmObject LoginResponse;
		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;
		private IInterOpResult lastInteropResult;

		/// <summary>
		/// Both return codes are checked before Success, so a result with code 106 goes to login
		/// and one with 77 goes to logout whatever its Success flag says; both codes are public, so
		/// each FSM can set its own.
		/// </summary>
		public int AskForLoginCode = 106;
		public int ErrorLogoutCode = 77;
		/// <summary>
		/// Holds the data handed to the next screen; it is created anew on every entry, after the
		/// base OnEnter has already started the login call.
		/// </summary>
		private FreePracticeScreenData fpsd;

		public override void ExecuteInteropOperation() {
			logger.Log(logTag, "Executing Interop Operation: InitialLoginAction");
			InteropService.OnInteropResult += HandleOnInteropResult;
			InteropService.InitialLogin();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
		}

		public override void OnUpdate()
		{
			// Runs before base.OnUpdate so the output variables are written before the event is
			// raised; since the base then sets nextEventFired, this block runs once per pending
			// event.
			if (nextEvent != null && !nextEventFired)
			{
				if (nextEvent == eventError)
				{
					var popup = ScriptableObject.CreateInstance<PopUpData>();
					popup.title = "Error";
					popup.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";
					Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
				}
				else
				{
					// Every event other than eventError, including the login and logout ones,
					// takes this branch and publishes fpsd with a configuration built from the
					// template of the first product exercise.
					var template = Configuration.ExerciseTemplatesDB[Configuration.ProductExercises[0]];
					var exercise = new ExerciseConfiguration(template);
					fpsd.ExerciseConfiguration = exercise;
					LoginResponse.Value = fpsd;
				}
			}

			base.OnUpdate();
		}

		void HandleOnInteropResult(IInterOpResult result)
		{
			// Unsubscribes first so the handler reacts to a single result per entry; the next
			// entry subscribes again.
			InteropService.OnInteropResult -= HandleOnInteropResult;
			lastInteropResult = result;
			InitialLoginInteropResult r = (InitialLoginInteropResult)result;
			if (result.ReturnCode == AskForLoginCode)
			{
				logger.Log(logTag, "Return code == AskForLoginCode [" + AskForLoginCode.ToString() + "]");
				logger.Log(logTag, "Raise " + eventSendToLogin.Name);
				nextEvent = eventSendToLogin;

			}
			else if (result.ReturnCode == ErrorLogoutCode)
			{
				logger.Log(logTag, "Return code == ErrorLogoutCode [" + ErrorLogoutCode.ToString() + "]");
				logger.Log(logTag, "Raise " + eventSendToLogout.Name);
				nextEvent = eventSendToLogout;

			}
			else
			{
				if (result.Success)
				{
					logger.Log(logTag, "Operation InitialLoginAction successfull");
					TellaDor.Services.LoginResponse loginResponse = r.PayLoad as TellaDor.Services.LoginResponse;
					// Exercise data counts only if there is a free exercise or a scheduled one
					// with a config; for example, a scheduled exercise whose ExerciseConfig is
					// null, with no free exercise, goes to the main menu without copying the
					// profile or session ID.
					if (loginResponse.freeExercise !=null || (loginResponse.scheduledExercise != null && loginResponse.scheduledExercise.ExerciseConfig!=null))
					{
						if (ObjectUtil.IsNotNull(loginResponse.StudentProfile))
							BaseStudent.CloneStudent(ContextService.CurrentStudent, loginResponse.StudentProfile);

						if (ObjectUtil.IsNotNull(loginResponse.SessionID))
							ContextService.SetVariableValue<string>("SessionID", loginResponse.SessionID);

						this.fpsd.Exercises = loginResponse.exercises;
						this.fpsd.FreeExercise = loginResponse.freeExercise;

						if (loginResponse.scheduledExercise != null && loginResponse.scheduledExercise.ExerciseConfig != null)
						{

							FillScheduledValues(loginResponse.scheduledExercise.ExerciseConfig);
							// ProgrammedExercise is true only when the scheduled config carries a
							// session ID.
							if(ObjectUtil.IsNotNull(loginResponse.scheduledExercise.ExerciseConfig.SessionID))
								ContextService.SetVariableValue<bool>("ProgrammedExercise", true);
							else
								ContextService.SetVariableValue<bool>("ProgrammedExercise", false);

							nextEvent = eventSendToConfirmation;
						}
						else
						{
							ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
							nextEvent = eventSendToMainMenu;
						}
					}
					else
					{
						ContextService.SetVariableValue<bool>("ProgrammedExercise", false);
						nextEvent = eventSendToMainMenu;
					}
				}
				else
				{
					logger.Log(logTag, "Operation InitialLoginAction fail");
					logger.Log(logTag, "Raise " + eventError.Name);
					nextEvent = eventError;
				}
			}
		}
	}
}
