using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("Statistics")]
	[Tooltip("Set true FsmBool when a Collision occurs")]
	public class OnExerciseEnd : FsmStateAction
	{	
		#region Private Vars
		private IOrchestrator orchestrator;	

		#endregion // Private Vars		

		#region Dependency Injection

		// The method with the Inject attribute is resolved from context by Zenject framework 
		[Inject]
		public void PostInject(IOrchestrator orchestrator) 
		{
			this.orchestrator = orchestrator;
		}
		#endregion // Dependency Injection	

		#region Public Methods
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			if(ObjectUtil.IsNotNull(orchestrator) && orchestrator.OrchestratorReady)
			{
				orchestrator.InvokeEndExercise();
				Finish();
			}
		}
		#endregion // Public Methods		
	}
}
