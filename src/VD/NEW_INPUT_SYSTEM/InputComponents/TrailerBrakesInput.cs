/*
 * Brakes a trailer from its own brake axis and the main brake axis; all work happens in
 * FixedUpdate, and Update is left empty.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class TrailerBrakesInput : BrakesInput
	{
		[ActionIdProperty(typeof(RewiredActions))] public int trailerBrakeAxis = (int)RewiredActions.TrailerBrakeAxisK;

		Trailer trailer;
		IVehicleInput vehicleInput;

		public override void Init(Vehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			// The cast throws if the vehicle passed to Init is not a Trailer.
			trailer = (Trailer)v;
			vehicleInput = trailer.GetInteriorComponent<IVehicleInput>();
		}

		public override void FixedUpdate()
		{
			SetBrake();
		}
		public override void Update()
		{

		}
		protected override void SetBrake()
		{
			float trailerBrake = inputService.GetAxis(trailerBrakeAxis);
			vehicleInput.SetTrailerBrake(trailerBrake);

			float brake = inputService.GetAxis(brakeAxis);
			// The stronger input wins: a trailer axis of 0.3 and a brake axis of 0.7 write 0.7 to
			// slot 2, while the vehicle input still receives the raw 0.3.
			var newTrailerBrake = Mathf.Max(trailerBrake, brake);

			SetValue(2, Utils.Float2ODBII(newTrailerBrake, 10000));
		}
	}
}
