/*
 * Turns pedal and stalk input into calls on the vehicle's SpeedControlDevice, with separate
 * handling for speed limiter and cruise control. Init finds the device and subscribes the stalk
 * button and the up lever to preselect and deactivate it. Each enabled Update then passes on pedal
 * and retarder state. If the device is preselected, a released lever activates it; if it is
 * already active, how long a lever is held changes its target speed.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class SpeedControlInput : BaseInputModule
	{
        /// <summary>
        /// Each field holds an action id as an int, defaulting to the matching RewiredActions
        /// value, and is passed to the input service lookups below.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))] public int throttlePedal = (int)RewiredActions.PedalThrottle;
        [ActionIdProperty(typeof(RewiredActions))] public int brakePedal = (int)RewiredActions.PedalBrake;
        [ActionIdProperty(typeof(RewiredActions))] public int clutchPedal = (int)RewiredActions.PedalClutch;
        [ActionIdProperty(typeof(RewiredActions))] public int retarerLever0 = (int)RewiredActions.RetarderPower0K;
        [ActionIdProperty(typeof(RewiredActions))] public int leverButton = (int)RewiredActions.SpeedControlButtonK;
        [ActionIdProperty(typeof(RewiredActions))] public int leverFront = (int)RewiredActions.LeverIncreaseCruiseOrDecreaseLimitK;
        [ActionIdProperty(typeof(RewiredActions))] public int leverBack = (int)RewiredActions.LeverDecreaseCruiseOrIncreaseLimitK;
        [ActionIdProperty(typeof(RewiredActions))] public int leverUp = (int)RewiredActions.LeverCloseCruiseOrLimitK;

        SpeedControlDevice speedControl;
        /// <summary>
        /// One tracker per lever, fed in ChangeSpeed with how long that lever has been held.
        /// </summary>
        SignalTime backLeverPressedTime;
        SignalTime frontLeverPressedTime;
        /// <summary>
        /// Threshold handed to both trackers in Init.
        /// </summary>
        const float LONG_PRESSED_TIME = 1;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            speedControl = v.GetComponentInChildren<SpeedControlDevice>();

            // These lambdas read the speedControl field when a press arrives, so the field is
            // assigned above before subscribing.
            inputService.SubscribeButtonPressed(obj => speedControl.Preselect(), leverButton);
            inputService.SubscribeButtonPressed(obj => speedControl.Deactive(), leverUp);

            backLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
            frontLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
        }

        public override void Update()
        {
            if (!enabled) return;

            SetPedals();

            // Preselection is checked first: lever releases then pick how to activate, and lever
            // holds change speed only once the device is active.
            if (speedControl.IsPreselected)
            {
                ChangeStatus();
            }
            else if (speedControl.IsActive)
            {
                ChangeSpeed();
            }
        }
        void ChangeStatus()
        {
            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                // GetButtonUp reacts on release, and because of the else if a back release wins
                // when both levers are released in the same frame. Back takes the current speed
                // and front takes the memorized one.
                if (inputService.GetButtonUp(leverBack))
                {
                    speedControl.ActiveAndSetCurrentSpeedAsSpeedLimit();
                }
                else if (inputService.GetButtonUp(leverFront))
                {
                    speedControl.ActiveAndSetMemorizedSpeedAsSpeedLimit();
                }
            }
            else if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                if (inputService.GetButtonUp(leverBack))
                {
                    speedControl.ActiveAndSetCurrentSpeedAsCruiseSpeed();
                }
                else if (inputService.GetButtonUp(leverFront))
                {
                    speedControl.ActiveAndSetMemorizedSpeedAsCruiseSpeed();
                }
            }
        }


        void ChangeSpeed()
        {
            // Both trackers are fed before any branch runs, so each mode reads the same frame's
            // hold times.
            backLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverBack));
            frontLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverFront));

            // Lever directions are mirrored between modes: here back raises and front lowers the
            // limit, while in cruise mode back lowers and front raises the speed. Back and front
            // are tested separately, so both can act in one frame, and the short pulse is tested
            // before the long one.
            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                if (backLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.IncreaseSpeedLimit();
                }
                else if (backLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongIncreaseSpeedLimit();
                }
                if (frontLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.DecreaseSpeedLimit();
                }
                else if (frontLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongDecreaseSpeedLimit();
                }
            }
            else if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
            {
                if (backLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.DecreaseCruiseSpeed();
                }
                else if (backLeverPressedTime.IsLongTime)
                {
                    speedControl.ContinuousDecreaseCruiseSpeed();
                }
                if (frontLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.IncreaseCruiseSpeed();
                }
                else if (frontLeverPressedTime.IsLongTime)
                {
                    speedControl.ContinuousIncreaseCruiseSpeed();
                }
            }
        }

        void SetPedals()
        {
            // Returns without passing anything on when either the service or the device is
            // missing.
            if ((ObjectUtil.IsNull(inputService)) || ObjectUtil.IsNull(speedControl))
                return;

            var throttlePedal = inputService.GetAxis(this.throttlePedal);
            var brakePedal = inputService.GetAxis(this.brakePedal);
            var clutchPedal = inputService.GetAxis(this.clutchPedal);
            // Inverted, so the flag is true while the button bound to retarerLever0 is not held.
            var retarderLever0 = !inputService.GetButton(retarerLever0);

            // The three axis values and the retarder flag go to the device every enabled frame,
            // before any lever handling.
            speedControl.SetOtherSystemsInput(throttlePedal, brakePedal, clutchPedal, retarderLever0);
        }
	}
}
