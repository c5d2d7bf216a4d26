/*
 * Ends an exercise through the interop service, passing the result held in an FSM object, and
 * chooses the next event from the asynchronous answer. A one-shot handler stores the result and
 * sets nextEvent to continue or error. OnUpdate converts a pending error into popup data before
 * the base update.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.HUD;
using TellaDor.Services.Interop;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Interop")]
	public class EndExerciseAction : InteropFsmStateAction
	{
		private readonly string logTag = typeof(EndExerciseAction).ToString();

    	[UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

		public FsmObject ExerciseResult;


		public override void OnUpdate()
		{
			// Runs only while an event is pending and not yet fired, so the popup variable is
			// filled before the base update handles the event.
			if(nextEvent != null && !nextEventFired) // Ignore last-check
			{
				if(nextEvent == EventError)
				{
					var popupData = ScriptableObject.CreateInstance<PopUpData>();
					// Zero buttons when the result demands an interruption, one otherwise.
					popupData.buttons = storedResult.HasToInterrupt ? 0 : 1;
					popupData.message = storedResult.Message;
					popupData.title = "Error";
					storeInteropResultsIn.Value = popupData;
				}
				
			}

			base.OnUpdate();
		}

		public override void ExecuteInteropOperation()
        {
            logger.Log(logTag, "Executing Interop Operation: EndExerciseAction");

            InteropService.OnInteropResult += HandleOnInteropResult;
            // The object variable must hold an IExerciseResult or null. Any other type makes this
            // cast throw before the call.
            InteropService.EndExercise((IExerciseResult) ExerciseResult.Value);
        }

        void HandleOnInteropResult(IInterOpResult result)
        {
            // Unsubscribing makes the handler run once per operation.
            InteropService.OnInteropResult -= HandleOnInteropResult;
			storedResult = result;

            if (result.Success)
            {
                logger.Log(logTag, "Operation EndExerciseAction successfull");
				logger.Log(logTag, "Raise " + EventContinue.Name);
                nextEvent = EventContinue;
                
            }
            else
            {
                // Failure is logged at error level, unlike the success path.
                logger.LogError(logTag, "Operation EndExerciseAction fail");
                logger.Log(logTag, "Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }
    }
}
