/*
 * Stops the network service when the state is entered, then finishes at once without waiting for
 * any outcome.
 */
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR NetworkService")]
	public class StopNetAction : FsmStateAction
	{
		[Inject] private INetworkService networkService;
		public override void OnEnter()
		{
			base.OnEnter();
			Execute();
		}

		void Execute()
		{
			networkService.StopNetwork();
			Finish();
		}
	}
}
