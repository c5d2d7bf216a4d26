/*
 * Runs the final session batch as soon as the state is entered and finishes the action once that
 * call returns.
 */
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using TellaDor.Services;
using System.Xml.Serialization;
using Zenject;
using TellaDor.Services.Networking;
using JetBrains.Annotations;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR SimFleet")]
	public class RestartSimulatorAction : FsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();
            SMKsessionBatch.RunFinalBatch();
            Finish();
        }
	}
}
