/*
 * Merges two throttle axes into value slot 1 each Update by taking the larger, so either pedal can
 * drive the throttle.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class TwoThrottleModesInput : BaseInputModule
	{
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the older capitalized field
        /// names.
        /// </summary>
        [FormerlySerializedAs("FirstThrottleInputId")]
        [ActionIdProperty(typeof(RewiredActions))] public int firstThrottleInputId = (int)RewiredActions.PedalThrottle;
        [FormerlySerializedAs("SecondThrottleInputId")]
        [ActionIdProperty(typeof(RewiredActions))] public int secondThrottleInputId = (int)RewiredActions.PedalThrottleAlternative;

        public override void Update()
		{
			var firstInput = inputService.GetAxis(firstThrottleInputId);
			var secondInput = inputService.GetAxis(secondThrottleInputId);
			// For example, inputs of 0.2 and 0.8 give 0.8.
			var maxInput = Mathf.Max(firstInput, secondInput);
			SetValue(1, Utils.Float2ODBII(maxInput, 10000));
		}
	}
}
