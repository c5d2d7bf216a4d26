/*
 * Waits for a load that the orchestrator is driven through elsewhere. Unlike the loading action it
 * never calls Init; it only subscribes to OnLoadComplete, then sends StartExerciseEvent and
 * finishes.
 */
using System;
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
    public class OrchestratorReadyAction : OrchestratorFsmStateAction
    {
        private readonly string logTag = typeof(OrchestratorReadyAction).ToString();

        public FsmEvent StartExerciseEvent;

        public override void OnEnter()
        {
            base.OnEnter();
            try
            {
                orchestrator.OnLoadComplete += HandleOnLoadComplete;
            }
            catch (Exception exc)
            {
                logger.LogException(exc);
                logger.LogError(logTag, exc.Message);
            }
        }

        private void HandleOnLoadComplete()
        {
            // Removing the handler first makes the subscription one-shot, so a later completion
            // does not trigger it again.
            orchestrator.OnLoadComplete -= HandleOnLoadComplete;
            Fsm.Event(StartExerciseEvent);
            Finish();
        }
    }
}
