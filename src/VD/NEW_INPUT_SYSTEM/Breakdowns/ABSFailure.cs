/*
 * Simulates an anti-lock braking failure through the vehicle's driver aids component; Setup
 * fetches that component, so it must run before Break or Repair.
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
	public class ABSFailure : Breakdown
	{
		public override Id Id => VehicleDynamics.Breakdown.Id.AbsBroken;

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
			// When ABS is already disabled, nothing is changed and base.Break is skipped; a
			// BREAKDOWN network error is reported instead.
			if (!aids.IsAbsEnabled)
			{
				netService.ClientSendErrorMessage(NetError.BREAKDOWN);
				return;
			}

			activeStateBackup = aids.IsAbsActive;
			aids.SetAbsEnabled(false);
			aids.SetAbsActive(false);
			base.Break();
		}

		public override void Repair()
		{
			if (!IsBrokenDown)
				return;

			aids.SetAbsEnabled(true);
			// Restores whatever active flag Break captured rather than forcing ABS active, so an
			// ABS that was enabled but inactive comes back inactive.
			aids.SetAbsActive(activeStateBackup);
			base.Repair();
		}
	}
}
