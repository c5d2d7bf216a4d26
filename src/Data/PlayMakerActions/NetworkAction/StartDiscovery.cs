/*
 * Restarts network discovery from a coroutine. It stops discovery, waits a quarter second, then
 * starts it again with a nickname, the simulator status and the fleet serial number. After another
 * quarter second it finishes the state, so the state machine moves on only about half a second
 * after entry. The services are supplied by Zenject injection.
 */
using System.Collections;
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using TellaDor.Services;
using Zenject;
using TellaDor.Configuration;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR NetworkService")]
	public class StartDiscovery : FsmStateAction
    {
        [Inject] private INetworkService networkService;
        [Inject] private IConfiguration configuration;
        [Inject] private IContextService context;
        [Inject] private ISimFleetService simfleet;
        [SerializeField] public SimulatorStatus simStatus;

        public override void OnEnter()
        {
            base.OnEnter();
            Execute();
        }

        void Execute()
        {
            StartCoroutine(ChangeDiscovery());
        }

        private IEnumerator ChangeDiscovery()
        {
            // Uses "PI" when the product model is PI; otherwise uses the current student's name.
            string nickname = configuration.ProductModel.IsPI ? "PI" : context.CurrentStudent.Name;
            networkService.StopDiscovery();
            yield return new WaitForSeconds(0.25f);
            networkService.StartDiscovery(nickname, simStatus.ToString(), simfleet.SerialNumber);
            yield return new WaitForSeconds(0.25f);
            Finish();
        }
	}
}
