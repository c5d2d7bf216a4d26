/*
 * Maps four stabilizer buttons to left and right stabilizer inputs on the IStabilizers component,
 * recomputing both sides every Update.
 */
using Rewired;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class StabilizersInput : VehicleComponentInput<IStabilizers>
	{
        [ActionIdProperty(typeof(RewiredActions))] public int stabilizerLeftUpInputID = (int)RewiredActions.StabilizerLeftUpK;
        [ActionIdProperty(typeof(RewiredActions))] public int stabilizerLeftDownInputID = (int)RewiredActions.StabilizerLeftDownK;
        [ActionIdProperty(typeof(RewiredActions))] public int stabilizerRightUpInputID = (int)RewiredActions.StabilizerRightUpK;
        [ActionIdProperty(typeof(RewiredActions))] public int stabilizerRightDownInputID = (int)RewiredActions.StabilizerRightDownK;

        public override void Update()
		{
			var rightInput = GetInput(stabilizerRightUpInputID, stabilizerRightDownInputID);
			component.SetRightInput(rightInput);

			var leftInput = GetInput(stabilizerLeftUpInputID, stabilizerLeftDownInputID);
			component.SetLeftInput(leftInput);
		}

		/// <summary>
		/// Returns -1 while the up button is held, 1 while the down button is held and 0 otherwise;
		/// up is checked first, so holding both gives -1.
		/// </summary>
		private float GetInput(int actionIdUp, int actionIdDown)
        {
			if (inputService.GetButton(actionIdUp))
				return -1;
			else if (inputService.GetButton(actionIdDown))
				return 1;
			return 0;
        }
	}
}
