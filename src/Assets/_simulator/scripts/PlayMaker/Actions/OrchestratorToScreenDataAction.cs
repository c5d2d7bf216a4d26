/*
 * Wraps the state's orchestrator in a new SceneOrchestratorScreenData instance and stores it in
 * the ScreenData FSM variable, where other states can read it. The state then finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
    public class OrchestratorToScreenDataAction : OrchestratorFsmStateAction
    {
        private readonly string logTag = typeof(OrchestratorToScreenDataAction).ToString();
        public FsmObject ScreenData;

        public override void OnEnter()
        {
            base.OnEnter();

            try
            {
                var screenData = ScriptableObject.CreateInstance<SceneOrchestratorScreenData>();
                screenData.SceneOrchestrator = orchestrator;
                ScreenData.Value = screenData;
            }
            catch (System.Exception exc)
            {
                logger.LogException(exc);
                logger.LogError(logTag, exc.Message);
            }
            // Finish is outside the try, so the state ends even if building the screen data
            // throws. In that case ScreenData is not updated.
            Finish();
        }
    }
}
