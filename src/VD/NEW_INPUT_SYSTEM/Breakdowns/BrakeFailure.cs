/*
 * Weakens the brakes by scaling the vehicle controller's maximum brake torque, which Setup
 * captures once, and restores that captured value on Repair.
 */
using TellaDor.Vehicles;
using System;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
	[Serializable]
	public class BrakeFailure : VPVehicleControllerBreakdown
	{
		[Range(0, 1)] [SerializeField] private float brakeEffectiveness = 0;

		private float brakeNormalValue;

		public override Id Id => VehicleDynamics.Breakdown.Id.BrakeFailure;
		public override void Setup(IUserVehicle userVehicle)
		{
			base.Setup(userVehicle);
			brakeNormalValue = vehicleController.brakes.maxBrakeTorque;
		}

		public override void Break()
		{
			// With the default effectiveness of 0 the torque becomes zero; at 0.25 a captured 3000
			// becomes 750.
			SetBrakeTorque(brakeNormalValue * brakeEffectiveness);
			base.Break();
		}

		public override void Repair()
		{
			SetBrakeTorque(brakeNormalValue);
			base.Repair();
		}

		void SetBrakeTorque(float newValue)
		{
			vehicleController.brakes.maxBrakeTorque = newValue;
		}
	}
}
