/*
 * Shapes the steering wheel axis with a dead zone, optional rescaling and a bias curve each
 * FixedUpdate, then writes the result to value slot 0.
 */
using EdyCommonTools;
using Rewired;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class SteeringWheelInput : BaseInputModule
	{
        [ActionIdProperty(typeof(RewiredActions))] public int wheelInput = (int)RewiredActions.SteeringWheelK;
        [Range(0f, 1f)] public float deadZone = 0.02f;
        [Range(0f, 1f)] public float bias = 0.5f;
        public bool scale = true;

		public override void FixedUpdate()
		{
			if (!enabled) return;

			float wheelInput = inputService.GetAxis(this.wheelInput);
			wheelInput = BiasedSteerWithDeadZone(wheelInput);

			SetValue(0, Utils.Float2ODBII(wheelInput, 10000));
		}

		public float BiasedSteerWithDeadZone(float steerWheelIn)
		{
			// The sign is removed and reapplied so the dead zone and curve act on magnitude alike
			// in both directions; an input of -0.01 is under the default 0.02 dead zone and
			// returns 0.
			var sign = Mathf.Sign(steerWheelIn);
			float steeringValue = Mathf.Abs(steerWheelIn);
			if (steeringValue < deadZone) return 0;

			if (scale)
			{
				steeringValue = MathUtils.Scale(steeringValue, deadZone, 1f, 0f, 1f);
			}

			steeringValue = BiasedRatio.BiasedLerpRaw(steeringValue, bias);
			return sign * steeringValue;
		}
	}
}
