/*
 * Relays one button's press to a callback: Init subscribes OnButtonPressed for inputActionId,
 * SetAction supplies the callback, and Dispose removes the subscription.
 */
using System;
using Rewired;
using TellaDor.Services;
using UnityEngine.Assertions;

namespace VehicleDynamics.Input
{
    [Serializable]
    public class ButtonInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))] public int inputActionId;

        private Action action;

        public override void Init(Vehicle v, IInputService inputService)
        {
            base.Init(v, inputService);

            inputService.SubscribeButtonPressed(OnButtonPressed, inputActionId);
        }

        public void SetAction(Action action)
        {
            this.action = action;
        }
        private void OnButtonPressed(InputEventData obj)
        {
            // SetAction must be called before the first press reaches this handler.
            Assert.IsNotNull(action);
            action();
        }
        public override void Dispose()
        {
            inputService.UnsubscribeButtonPressed(OnButtonPressed, inputActionId);
        }
    }
}
