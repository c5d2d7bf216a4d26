/*
 * Holding the rabbit button puts the IRabbitTurtleController in rabbit mode, and releasing it
 * returns to turtle mode. Both are driven by press and release events instead of polling each
 * frame.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class RabbitTurtleInput : VehicleComponentInput<IRabbitTurtleController>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))] public int rabbitModeInput = 275;

        protected override void SubscribeToInputEvents()
        {
            inputService.SubscribeButtonPressed(OnRabbitButton, rabbitModeInput);
            inputService.SubscribeButtonReleased(OnTurtleButton, rabbitModeInput);

            // Sets the mode from the button's current state at subscription, since no event fires
            // for a button that is already held.
            if (inputService.GetButton(rabbitModeInput))
                component.SetRabbitMode();
            else
                component.SetTurtleMode();
        }

        private void OnTurtleButton(InputEventData obj)
        {
            component.SetTurtleMode();
        }

        private void OnRabbitButton(InputEventData obj)
        {
            component.SetRabbitMode();
        }

        protected override void UnsubscribeToInputEvents()
        {
            inputService.UnsubscribeButtonPressed(OnRabbitButton, rabbitModeInput);
            inputService.UnsubscribeButtonReleased(OnTurtleButton, rabbitModeInput);
        }
    }
}
