/*
 * Two PlayMaker actions that call the injected global orchestrator on state entry, one to report a
 * return from simulation and one to report a move to simulation, then finish at once.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

[ActionCategory("SMK Orchestrator")]
public class OrchestratorOnMenuAction : FsmStateAction
{
	[Inject] private GlobalOrchestratorFromList globalOrchestrator;
	
	public override void OnEnter()
	{
		base.OnEnter();
		globalOrchestrator.OnBackFromSimulation();
		Finish();
	}
}

[ActionCategory("SMK Orchestrator")]
public class OrchestratorOnSimulationAction : FsmStateAction
{
	[Inject] private GlobalOrchestratorFromList globalOrchestrator;

	public override void OnEnter()
	{
		base.OnEnter();
		globalOrchestrator.OnGoToSimulation();
		Finish();
	}
}
