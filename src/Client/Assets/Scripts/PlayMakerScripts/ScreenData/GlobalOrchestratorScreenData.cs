/*
 * ScriptableObject asset that holds a reference to a global orchestrator.
 */
using UnityEngine;
using TellaDor.Services;

public class GlobalOrchestratorScreenData : ScriptableObject
{
	public GlobalOrchestratorFromList GlobalOrchestrator;
}
