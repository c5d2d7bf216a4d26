/*
 * Abstract PlayMaker state action base that gives derived actions the orchestrator, context and
 * configuration services through Zenject field injection, plus a logger taken from LogManager when
 * the action is constructed.
 */
using HutongGames.PlayMaker;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class OrchestratorFsmStateAction : FsmStateAction
    {
        [Inject] protected IOrchestrator orchestrator;
        [Inject] protected IContextService context;
        [Inject] protected IConfiguration configuration;
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        private readonly string logTag = typeof(OrchestratorFsmStateAction).ToString();
    }
}
