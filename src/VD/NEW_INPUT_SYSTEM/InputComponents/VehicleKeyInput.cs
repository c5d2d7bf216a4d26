/*
 * Derives the ignition key state from two buttons on every FixedUpdate and hands it to the
 * vehicle's IIgnitionController, which Init fetches.
 */
using Rewired;
using TellaDor.Services;
using System;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class VehicleKeyInput : BaseInputModule
	{
		protected IIgnitionController ignitionController;
        [ActionIdProperty(typeof(RewiredActions))] public int key1Button = (int)RewiredActions.KeyIgnition1K;
        [ActionIdProperty(typeof(RewiredActions))] public int key2Button = (int)RewiredActions.KeyIgnition2K;

        public override void Init(Vehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			ignitionController = v.GetInteriorComponent<IIgnitionController>();
		}

		public override void FixedUpdate()
		{
			var ignitionState = GetKeyStatus();
			ignitionController.SetKeyStatus(ignitionState);
		}

		/// <summary>
		/// Key 1 gates everything: without it the state is Off whatever key 2 reads. Key 1 alone
		/// gives Drive, and key 1 together with key 2 gives Ignite.
		/// </summary>
		protected IgnitionState GetKeyStatus()
		{
			bool isKey1ButtonPressed = inputService.GetButton(key1Button);
			bool isKey2ButtonPressed = inputService.GetButton(key2Button);

			if(!isKey1ButtonPressed)
			{
				return IgnitionState.Off;
			}
			else
			{
				if(!isKey2ButtonPressed)
				{
					return IgnitionState.Drive;
				}
				else
				{
					return IgnitionState.Ignite;
				}
			}
		}
	}
}
