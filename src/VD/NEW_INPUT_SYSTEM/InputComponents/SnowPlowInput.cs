/*
 * Routes snow plow controls from the input service to the vehicle's ISnowPlow interior component.
 * Init subscribes each button handler to both the press and the release of its action, and every
 * handler ignores its event data and reads the button's current state, so one method covers both
 * edges and the plow follows the held state. Blade control, floating mode and salt control are
 * re-sent once the vehicle service reports the vehicle ready. Each frame, Update forwards the salt
 * level axis and the snow height sampled at the plow's position. Dispose removes every button
 * subscription Init added.
 */
using Rewired;
using TellaDor.Logging;
using TellaDor.Services;
using System;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Inputs;
using VehiclePhysics;
using VehiclePhysics.Environment;
using Zenject;

namespace VehicleDynamics.Input
{
	[Serializable]
	public class SnowPlowInput : BaseInputModule
	{
        /// <summary>
        /// Action ids are serialized ints, so each mapping can be changed per instance; the
        /// defaults come from RewiredActions.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))] public int BladeUpId = (int)RewiredActions.LiftUpSnowplowK;
        [ActionIdProperty(typeof(RewiredActions))] public int BladeDownId = (int)RewiredActions.LiftDownSnowplowK;
        [ActionIdProperty(typeof(RewiredActions))] public int turnLeftBladeToTheLeftId = (int)RewiredActions.TurnLeftSnowplowBladeLeftK;
        [ActionIdProperty(typeof(RewiredActions))] public int turnLeftBladeToTheRightId = (int)RewiredActions.TurnLeftSnowplowBladeRightK;
        [ActionIdProperty(typeof(RewiredActions))] public int turnRightBladeToTheLeftId = (int)RewiredActions.TurnRightSnowplowBladeLeftK;
        [ActionIdProperty(typeof(RewiredActions))] public int turnRightBladeToTheRightId = (int)RewiredActions.TurnRightSnowplowBladeRightK;
        [ActionIdProperty(typeof(RewiredActions))] public int bladeControlId = (int)RewiredActions.SnowplowControlK;
        [ActionIdProperty(typeof(RewiredActions))] public int floatingModeId = (int)RewiredActions.SnowplowFloatingModeK;
        [ActionIdProperty(typeof(RewiredActions))] public int saltControlId = (int)RewiredActions.SaltControlK;
        [ActionIdProperty(typeof(RewiredActions))] public int saltSpreaderLevelId = (int)RewiredActions.SaltSpreaderLevelK;
        /// <summary>
        /// Set in Init from the vehicle's interior components; all handlers and Update use it
        /// without null checks.
        /// </summary>
        private ISnowPlow snowPlowController;
        [Inject] private IPhysicEnvironmentService environment;
        [Inject] private IVehicleService vehicleService;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            // Press and release both call the same handler because the handler reads the current
            // state; subscribing to press alone would leave the control on after the button is let
            // go.
            this.inputService.SubscribeButtonPressed(BladeControlPressed, bladeControlId);
            this.inputService.SubscribeButtonReleased(BladeControlPressed, bladeControlId);
            this.inputService.SubscribeButtonPressed(FloatingModePressed, floatingModeId);
            this.inputService.SubscribeButtonReleased(FloatingModePressed, floatingModeId);
            this.inputService.SubscribeButtonPressed(SaltControlPressed, saltControlId);
            this.inputService.SubscribeButtonReleased(SaltControlPressed, saltControlId);
            this.inputService.SubscribeButtonPressed(BladeUpPressed, BladeUpId);
            this.inputService.SubscribeButtonPressed(BladeDownPressed, BladeDownId);
            this.inputService.SubscribeButtonReleased(BladeUpPressed, BladeUpId);
            this.inputService.SubscribeButtonReleased(BladeDownPressed, BladeDownId);
            this.inputService.SubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheLeftId);
            this.inputService.SubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheRightId);
            this.inputService.SubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheLeftId);
            this.inputService.SubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheRightId);
            this.inputService.SubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheLeftId);
            this.inputService.SubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheRightId);
            this.inputService.SubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheLeftId);
            this.inputService.SubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheRightId);

            this.snowPlowController = v.GetInteriorComponent<ISnowPlow>();
            // Defers the initial sync until the vehicle is ready, so these controls start out
            // matching the buttons' current state.
            vehicleService.SubscribeVehicleReady(SetInitialStateControls);

            // Checks that the vehicle really has an ISnowPlow component, since every handler
            // dereferences it directly.
            UnityEngine.Assertions.Assert.IsNotNull(snowPlowController);
        }

        private void SetInitialStateControls()
        {
            // A default event is enough because none of these handlers reads its argument.
            BladeControlPressed(default(InputEventData));
            FloatingModePressed(default(InputEventData));
            SaltControlPressed(default(InputEventData));
        }

        private void TurnBladePressed(InputEventData obj)
        {
            var turnLeftBladeToTheLeft = inputService.GetButton(turnLeftBladeToTheLeftId);
            var turnLeftBladeToTheRight = inputService.GetButton(turnLeftBladeToTheRightId);
            var turnRightBladeToTheLeft = inputService.GetButton(turnRightBladeToTheLeftId);
            var turnRightBladeToTheRight = inputService.GetButton(turnRightBladeToTheRightId);
            // When both buttons for one blade are held, the to-the-left button wins and gives -1;
            // to the right alone gives 1; neither gives 0.
            var leftBladeInput = turnLeftBladeToTheLeft ? -1 : turnLeftBladeToTheRight ? 1 : 0;
            var rightBladeInput = turnRightBladeToTheLeft ? -1 : turnRightBladeToTheRight ? 1 : 0;
            snowPlowController.SetTurnInput(leftBladeInput, rightBladeInput);
        }
        /// <summary>
        /// BladeUpPressed and BladeDownPressed both write the single lift input on their own edges,
        /// so the most recent up or down event decides it, and releasing either writes 0.
        /// </summary>
        private void BladeUpPressed(InputEventData obj)
        {
            var isPressed = inputService.GetButton(BladeUpId);
            snowPlowController.SetLiftInput(isPressed ? 1 : 0);
        }
        private void BladeDownPressed(InputEventData obj)
        {
            var isPressed = inputService.GetButton(BladeDownId);
            snowPlowController.SetLiftInput(isPressed ? -1 : 0);
        }

        /// <summary>
        /// SetOn receives the current button state, which is true only while the button reads as
        /// held.
        /// </summary>
        private void SaltControlPressed(InputEventData obj)
        {
            var isOn = inputService.GetButton(saltControlId);
            snowPlowController.SaltSpreader.SetOn(isOn);
        }

        private void FloatingModePressed(InputEventData obj)
        {
            var isOn = inputService.GetButton(floatingModeId);
            snowPlowController.SetFloatingMode(isOn);
        }

        private void BladeControlPressed(InputEventData obj)
        {
            var isBladeActivated = inputService.GetButton(bladeControlId);
            snowPlowController.EnableBladeControl(isBladeActivated);
        }

        /// <summary>
        /// Runs every frame: the salt spreader level axis is forwarded as read, then the snow
        /// height under the plow is refreshed.
        /// </summary>
        public override void Update()
        {
            var level = inputService.GetAxis(saltSpreaderLevelId);
            snowPlowController.SaltSpreader.SetSaltSpreaderInput(level);
            SetSnowHeight();
        }

        /// <summary>
        /// Samples the environment's snow height at the plow's current position and hands that
        /// height to the plow component.
        /// </summary>
        private void SetSnowHeight()
        {
            var snowPlowPosition = snowPlowController.Position;
            var snowHeight = environment.GetSnowHeight(snowPlowPosition);
            snowPlowController.SetSnowHeight(snowHeight);
        }

        public override void Dispose()
        {
            // A null input service means Init never ran, so there are no subscriptions to remove.
            if (inputService == null) return;
            // Each unsubscribe must pass the same handler and action id used in Init; press and
            // release are removed separately because they were subscribed separately.
            inputService.UnsubscribeButtonPressed(BladeControlPressed, bladeControlId);
            inputService.UnsubscribeButtonPressed(FloatingModePressed, floatingModeId);
            inputService.UnsubscribeButtonPressed(SaltControlPressed, saltControlId);
            inputService.UnsubscribeButtonReleased(BladeControlPressed, bladeControlId);
            inputService.UnsubscribeButtonReleased(FloatingModePressed, floatingModeId);
            inputService.UnsubscribeButtonReleased(SaltControlPressed, saltControlId);

            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnLeftBladeToTheRightId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.UnsubscribeButtonPressed(TurnBladePressed, turnRightBladeToTheRightId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheLeftId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnLeftBladeToTheRightId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheLeftId);
            inputService.UnsubscribeButtonReleased(TurnBladePressed, turnRightBladeToTheRightId);

            inputService.UnsubscribeButtonPressed(BladeUpPressed, BladeUpId);
            inputService.UnsubscribeButtonPressed(BladeDownPressed, BladeDownId);
            inputService.UnsubscribeButtonReleased(BladeUpPressed, BladeUpId);
            inputService.UnsubscribeButtonReleased(BladeDownPressed, BladeDownId);
        }
	}
}
