/*
 * ScriptableObject asset that holds a scene orchestrator typed as IOrchestrator.
 */
using UnityEngine;
using TellaDor.Services;

public class SceneOrchestratorScreenData : ScriptableObject
{
	public IOrchestrator SceneOrchestrator;
}
