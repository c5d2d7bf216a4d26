/*
 * Starts the orchestrator's loading when the state is entered. Once the orchestrator raises
 * OnLoadComplete, it sends StartExerciseEvent and finishes the state.
 */
using System;
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
	public class OrchestratorLoadExerciseAction : OrchestratorFsmStateAction
	{
        private readonly string logTag = typeof(OrchestratorLoadExerciseAction).ToString();
        public FsmEvent StartExerciseEvent;

        public override void OnEnter()
        {
            base.OnEnter();

            try
            {
                // Subscribing before Init means a load that completes during Init is still caught.
                orchestrator.OnLoadComplete += HandleOnLoadComplete;
                orchestrator.Init();
            }
            catch (Exception exc)
            {
                logger.LogException(exc);
                logger.LogError(logTag, exc.Message);
            }
        }

        private void HandleOnLoadComplete()
        {
            // The handler unsubscribes itself so a later load completion does not fire this
            // state's event again.
            orchestrator.OnLoadComplete -= HandleOnLoadComplete;
            Fsm.Event(StartExerciseEvent);
            Finish();
        }
    }
}
