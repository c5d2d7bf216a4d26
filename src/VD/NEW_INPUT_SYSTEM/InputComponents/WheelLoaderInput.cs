/*
 * Drives a wheel loader's boom and bucket from two axes and supervises automatic gear changes out
 * of neutral. Each Update enables the bucket unless the blocking button is held, sets the boom and
 * bucket inputs, then runs the gear check, which may write a brake value to slot 2.
 */
using Rewired;
using TellaDor.Services;
using System;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class WheelLoaderInput : VehicleComponentInput<IWheelLoader>
	{
        [ActionIdProperty(typeof(RewiredActions))] public int boomId = (int)RewiredActions.LiftWheelLoaderK;
        [ActionIdProperty(typeof(RewiredActions))] public int bucketId = (int)RewiredActions.BucketWheelLoaderK;
        [ActionIdProperty(typeof(RewiredActions))] public int ReverseId = (int)RewiredActions.ReverseK;
        [ActionIdProperty(typeof(RewiredActions))] public int NeutralId = (int)RewiredActions.NeutralK;
        [ActionIdProperty(typeof(RewiredActions))] public int ForwardId = (int)RewiredActions.ForwardK;
        [ActionIdProperty(typeof(RewiredActions))] public int brakeId = (int)RewiredActions.PedalBrake;
        [ActionIdProperty(typeof(RewiredActions))] public int BlockingBucketId = (int)RewiredActions.BlockingBucketControlK;

        IGearbox _gearbox;
		bool isChangingAutomaticMode;

		public void SetBrakeToMaximun()
		{
			SetValue(2, Utils.Float2ODBII(1f, 10000));
		}

		public override void Init(Vehicle v, IInputService inputService)
		{
			// The gearbox is fetched before base.Init, so it is already set while the base setup
			// runs.
			_gearbox = v.GetInteriorComponent<IGearbox>();
			base.Init(v, inputService);
		}

		void SetBrakeOnAutomaticGearMode()
		{
			var reverse = IsButton(ReverseId);
			var neutral = IsButton(NeutralId);
			var forward = IsButton(ForwardId);
			var mode = _gearbox.GetAutomaticMode();

			// Because && binds tighter than ||, this is entered when reverse or forward is pressed
			// while the gearbox is in N, or whenever a change is already under way. Above 4.16 m/s
			// nothing happens.
			if ((reverse || forward) && mode == VehiclePhysics.Gearbox.AutomaticGear.N || isChangingAutomaticMode)
			{
				if (UnityEngine.Mathf.Abs(vehicle.VehicleRigidbody.SpeedInMeterPerSecond()) <= 4.16f)
				{
					// The first pass only requests mode 3 and marks the change as under way. Later
					// passes unblock the gearbox and apply braking, ending the change once the
					// gearbox reports D with forward held, R with reverse held, or neutral is
					// pressed.
					if (!isChangingAutomaticMode)
					{
						SetAutomaticMode(3);
						isChangingAutomaticMode = true;
					}
					else
					{
						_gearbox.SetBlocked(false);
						SetValue(2, BrakeValueWithAdditionalTorque());

						var alreadyChanged = (forward && mode == VehiclePhysics.Gearbox.AutomaticGear.D) || (reverse && mode == VehiclePhysics.Gearbox.AutomaticGear.R);
						if (alreadyChanged || neutral) isChangingAutomaticMode = false;
					}
				}
			}
		}

		/// <summary>
		/// The gearbox is unblocked only around the mode change and is left blocked afterwards.
		/// </summary>
		private void SetAutomaticMode(int mode)
		{
			_gearbox.SetBlocked(false);
			_gearbox.SetAutomaticMode(mode);
			_gearbox.SetBlocked(true);
		}

		private int BrakeValueWithAdditionalTorque()
		{
			// Shifts the axis up by 1 and clamps it: an axis of -0.4 gives 0.6, and any axis of 0
			// or above gives 1.
			var brake = UnityEngine.Mathf.Clamp(inputService.GetAxis(brakeId) + 1, 0, 1);
			return Utils.Float2ODBII(1f, brake * 10000);
		}

		public override void Update()
        {
			float lift = inputService.GetAxis(boomId);
			float inclination = inputService.GetAxis(bucketId);

			component.BucketEnabled = !inputService.GetButton(BlockingBucketId);
			component.SetBoomInput(lift);
			component.SetBucketInput(inclination);

			SetBrakeOnAutomaticGearMode();
		}
	}
}
