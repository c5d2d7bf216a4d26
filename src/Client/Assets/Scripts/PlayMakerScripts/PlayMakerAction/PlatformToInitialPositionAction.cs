/*
 * On state entry, logs a message, tells the injected output service to return the platform to its
 * initial position and stop rumbling, then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class PlatformToInitialPositionAction : FsmStateAction
{
	[Inject] private IOutputService outputService;

	public override void OnEnter()
	{
		base.OnEnter();
		Execute();
	}
	
	private void Execute()
	{
		Debug.Log("Executing PlatformToInitialPositionAction");
		outputService.PlatformToInitialPosition();
		outputService.StopRumbling();
		Finish();
	}
}
