/*
 * Requests exercise information through interop and routes the FSM to confirmation, configuration,
 * or one of two error events. The result handler decides between free and teaching-plan mode,
 * publishes that choice to the context, and for teaching plans loads a training manager template
 * and flags multivalue parameters. Fields carry this state to OnUpdate. Before the base update,
 * OnUpdate builds popup data for errors, or builds the teaching-plan configuration into screen
 * data created in OnEnter, switching to the error event if that fails.
 */
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using ModestTree;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.HUD;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class ExerciseInfoAction : InteropFsmStateAction
	{
		private readonly string logTag = typeof(ExerciseInfoAction).ToString();

		/// <summary>
		/// Filled by Zenject field injection and used to load teaching-plan templates.
		/// </summary>
		[Inject]
		private TellaDor.Services.TrainingManager.ITrainingManagerGlobalService TrainingManagerService;

    	[UIHint(UIHint.Variable)]
        public FsmEvent eventSendToConfirmation;

		[UIHint(UIHint.Variable)]
		public FsmEvent eventSendToConfiguration;

		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;

		[UIHint(UIHint.Variable)]
        public FsmEvent eventDownloadTMError;

		public FsmObject ExerciseMultivalueResponse;

		/// <summary>
		/// A failed result with this return code selects eventDownloadTMError instead of
		/// eventError.
		/// </summary>
		public int DownloadTMErrorCode = 502;

		private ExerciseInfoResponse _exerciseInfoResponse;

		public FsmBool IsTeachingPlan;

		/// <summary>
		/// Set by the handler: true when any template parameter has more than one value.
		/// </summary>
		private bool multivalueParams;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;

		private TellaDor.Services.Interop.IInterOpResult lastInteropResult;


		FreePracticeScreenData fpsd;

		private IExerciseTemplate template;


		public override void ExecuteInteropOperation()
		{
			logger.Log(logTag, "Executing Interop Operation: ExerciseInfoAction");			

            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.ExerciseInfoRequest();
		}

		public override void OnEnter()
		{
			base.OnEnter();

			// Fresh screen data is created on each entry, so OnUpdate fills an object from this
			// run only.
			fpsd = ScriptableObject.CreateInstance<FreePracticeScreenData>();
		}

		public override void OnUpdate()
		{
			if(nextEvent != null && !nextEventFired) // Ignore last-check
			{
				if(nextEvent == eventError || nextEvent == eventDownloadTMError)
				{
					var popupData = ScriptableObject.CreateInstance<PopUpData>();
					popupData.title = "Error";
					// Falls back to "Unknown error" when no interop result was stored.
					popupData.message = lastInteropResult != null ? lastInteropResult.Message : "Unknown error";
					// The variable is looked up by its name in this FSM's variables, and the popup
					// is written to that lookup.
					Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popupData;
				}
				else
				{
					// Only teaching plans build their configuration here, from the template loaded
					// in the handler.
					if (IsTeachingPlan.Value)
					{
						try
						{
							var ec = new ExerciseConfiguration(template);
							fpsd.ExerciseConfiguration = ec;
							// The screen data is published only for multivalue templates, which
							// are the ones routed to configuration unless scheduled.
							if (multivalueParams) ExerciseMultivalueResponse.Value = fpsd;
						}
						catch (System.Exception)
						{
							var popupData = ScriptableObject.CreateInstance<PopUpData>();
							popupData.title = "Error";
							popupData.message = "Could not find TMFilePath: " + _exerciseInfoResponse.TMFilePath;
							Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popupData;
							logger.Log(logTag, "Operation ExerciseInfoAction fail");
							logger.Log(logTag, "Info: Could not find TMFilePath: " + _exerciseInfoResponse.TMFilePath);
							nextEvent = eventError;
						}						
					}
				}
				
			}

			base.OnUpdate();
		}

		void HandleOnInteropResult(TellaDor.Services.Interop.IInterOpResult result)
        {
            InteropService.OnInteropResult -= HandleOnInteropResult;
			lastInteropResult = result;



			// The result is cast with "as", and the success branch reads PayLoad from that cast
			// result.
			var res = result as ExerciseInfoInteropResult;
            if (result.Success)
            {
                logger.Log(logTag, "Operation ExerciseInfoAction successfull");
				_exerciseInfoResponse = res.PayLoad as ExerciseInfoResponse;

				// An ExerciseType of exactly "1" means a teaching plan. Any other value means free
				// practice.
				IsTeachingPlan.Value = _exerciseInfoResponse.ExerciseType.Equals("1");

				ContextService.SetVariableValue<bool>("ExerciseType", IsTeachingPlan.Value);
				
				if (!IsTeachingPlan.Value)
				{
					// FREE this is simple
					if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig))
					{
						FillScheduledValues(_exerciseInfoResponse.ExerciseConfig);
						nextEvent = eventSendToConfirmation;
					}
					else
					{
						logger.Log(logTag, "Operation ExerciseInfoAction fail");
						logger.Log(logTag, "Info: ExerciseConfig null");
						nextEvent = eventError;
					}
				}
				else
				{
					// PROGRAMMED
					if (ObjectUtil.IsNotNull(_exerciseInfoResponse.ExerciseConfig) && ObjectUtil.IsNotNull(_exerciseInfoResponse.TMFilePath) && !_exerciseInfoResponse.TMFilePath.IsEmpty())
					{
						template = TrainingManagerService.LoadExercise(_exerciseInfoResponse.TMFilePath);

						// Parameter value counts of 1 and 3 give true. If every parameter has a
						// single value, the result is false.
						multivalueParams = template.Parameters.Any(x => x.values.Length > 1);
						// MULTIVALUE
						// SCHEDULED
						if ((ObjectUtil.IsNotNull(_exerciseInfoResponse.ScheduledExercise) && _exerciseInfoResponse.ScheduledExercise.Equals("1")) || !multivalueParams)
						{
							FillValuesFromTrainingManagerExercise(_exerciseInfoResponse.ExerciseConfig);
							nextEvent = eventSendToConfirmation;
						}
						else
							nextEvent = eventSendToConfiguration;
					}
					else
					{
						logger.Log(logTag, "Operation ExerciseInfoAction fail");
						logger.Log(logTag, "Info: ExerciseConfig or TMFilePath null");
						nextEvent = eventError;
					}
				}	

                
            }
            else
            {
				// With the default code, a failed result returning 502 raises
				// eventDownloadTMError. Any other code raises eventError.
				if (result.ReturnCode == DownloadTMErrorCode)
				{
					logger.Log(logTag, "Return code == DownloadTMErrorCode [" + DownloadTMErrorCode + "]");
					logger.Log(logTag, "Raise " + eventDownloadTMError.Name);
					nextEvent = eventDownloadTMError;
				}
				else
				{
					logger.Log(logTag, "Operation ExerciseInfoAction fail");
					logger.Log(logTag, "Raise " + eventError.Name);
					nextEvent = eventError;
				}
            }
        }
    }
}
