/*
 * Raises CrashEvent when the main vehicle reports a fall-off while this state is active. Zenject
 * calls Resolve, which waits for the vehicle to be ready and then looks up the vehicle's fall-off
 * component.
 */
using HutongGames.PlayMaker;
using Logger = TellaDor.Log.ExtendedLogger;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR Logic")]

	public class CrashListenerAction : FsmStateAction
	{
		public FsmEvent CrashEvent;
		private IVehicleService vehicleService;
		private IFallOff fallOff;

		[Inject]
		void Resolve(IVehicleService vehicleService)
		{
			this.vehicleService = vehicleService;
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		void OnVehicleReady()
		{
			fallOff = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
		}

		void OnFallOff()
		{
			if (CrashEvent != null)
				Fsm.Event(CrashEvent);
		}

		public override void OnEnter()
		{
			// If the vehicle is not ready yet, fallOff is null and no handler is attached for this
			// visit; the action finishes at once, but the handler stays attached until OnExit
			// removes it.
			if(fallOff != null)
				fallOff.OnFallOff += OnFallOff;
			Finish();
		}

		public override void OnExit()
		{
			if(fallOff != null)
				fallOff.OnFallOff -= OnFallOff;
		}
	}
}
