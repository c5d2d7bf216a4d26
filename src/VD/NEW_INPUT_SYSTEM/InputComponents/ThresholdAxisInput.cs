/*
 * Remaps an axis between two configurable thresholds and through a bias curve, writing the result
 * each FixedUpdate to the configured axis slot.
 */
using EdyCommonTools;
using Rewired;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class ThresholdAxisInput : AxisInput
	{
		public float minThreshold = 0.0f;
		public float maxThreshold = 1.0f;
		public float bias = 0.5f;
		public override void FixedUpdate()
		{
			var value = inputService.GetAxis(inputActionId);
			value = GetValue(value);
			SetValue(axisId, Utils.Float2ODBII(value, 10000));
		}

		public float GetValue(float raw)
		{
			// InverseLerp clamps to 0–1: with thresholds 0.2 and 0.6, a raw 0.4 gives 0.5, and
			// anything at or below 0.2 gives 0.
			float value = Mathf.InverseLerp(minThreshold, maxThreshold, raw);
			return  BiasedRatio.BiasedLerpRaw(value, bias);
		}
	}
}
