/*
 * Simulates a traction-control (ASR) failure on the driver aids component fetched in Setup, which
 * must therefore run before Break or Repair.
 */
using TellaDor.Logging;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using System;
using Zenject;

namespace VehicleDynamics.Breakdown
{
	[Serializable]
	public class ASRFailure : Breakdown
	{
		public override Id Id => VehicleDynamics.Breakdown.Id.AsrBroken;

		private IAids aids;
		private bool activeStateBackup;
		[Inject] private INetworkMessageService netService;

		public override void Setup(IUserVehicle userVehicle)
		{
			base.Setup(userVehicle);
			aids = vehicle.GetInteriorComponent<IAids>();
		}

		public override void Break()
		{
			// If ASR is not enabled, there is nothing to fail: an error goes to the network
			// service and base.Break is not called.
			if (!aids.IsAsrEnabled)
			{
				netService.ClientSendErrorMessage(NetError.BREAKDOWN);
				return;
			}

			activeStateBackup = aids.IsAsrActive;
			aids.SetAsrEnabled(false);
			aids.SetAsrActive(false);
			base.Break();
		}
		public override void Repair()
		{
			if (!IsBrokenDown)
				return;

			aids.SetAsrEnabled(true);
            // Only reached while broken down; re-enables ASR and puts back the active state
            // recorded just before it was switched off.
            aids.SetAsrActive(activeStateBackup);
			base.Repair();
		}
	}
}
