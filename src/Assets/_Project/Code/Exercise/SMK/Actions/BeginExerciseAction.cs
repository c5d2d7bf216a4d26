/*
 * Starts an exercise through the interop service and chooses the next FSM event from the
 * asynchronous result. ExecuteInteropOperation subscribes a one-shot handler and then calls
 * BeginExercise. The handler stores the result, records the session start time on success, and
 * sets nextEvent to the continue or error event. OnUpdate turns a pending error into popup data in
 * an FSM object variable, then defers to the base update.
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
	public class BeginExerciseAction : InteropFsmStateAction
	{
		private readonly string logTag = typeof(BeginExerciseAction).ToString();

    	[UIHint(UIHint.Variable)]
        public FsmEvent EventContinue;

        [UIHint(UIHint.Variable)]
        public FsmEvent EventError;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmObject StoreInteropResultsIn;

   


		public override void OnUpdate()
		{
			// Runs only while an event is pending and not yet marked fired, so the popup data is
			// ready before the base update handles the event.
			if(nextEvent != null && !nextEventFired) // Ignore last-check
			{
				if(nextEvent == EventError)
				{
					var popupData = ScriptableObject.CreateInstance<PopUpData>();
					// Zero buttons when the result demands an interruption, one otherwise.
					popupData.buttons = storedResult.HasToInterrupt ? 0 : 1;
					popupData.message = storedResult.Message;
					popupData.title = "Error";
					StoreInteropResultsIn.Value = popupData;
				}
				
			}

			base.OnUpdate();
		}

		public override void ExecuteInteropOperation()
        {
            logger.Log(logTag, "Executing Interop Operation: BeginExerciseAction");

            // The handler is subscribed before the call so that a result raised during
            // BeginExercise is not missed.
            InteropService.OnInteropResult += HandleOnInteropResult;
            InteropService.BeginExercise();
        }

        void HandleOnInteropResult(IInterOpResult result)
        {
            // Unsubscribing first makes the handler run once per operation, so later interop
            // results cannot overwrite this action's state.
            InteropService.OnInteropResult -= HandleOnInteropResult;
			storedResult = result;

            if (result.Success)
            {
                logger.Log(logTag, "Operation BeginExerciseAction successfull");
				logger.Log(logTag, "Raise " + EventContinue.Name);
				// Stores the local clock time as text in 24-hour year-month-day hour:minute:second
				// form in the context variable "SessionBeginTime".
				ContextService.SetVariableValue<string>("SessionBeginTime", string.Format("{0:yyyy-MM-dd HH:mm:ss}", System.DateTime.Now));
                nextEvent = EventContinue;
                
            }
            else
            {
                logger.Log(logTag, "Operation BeginExerciseAction fail");
                logger.Log(logTag, "Raise " + EventError.Name);
                nextEvent = EventError;
            }
        }
    }
}
