/*
 * Base for components that move a transform from one input action. Start subscribes InputCallback
 * to both press and release of signal, and OnDestroy unsubscribes it. InputCallback forwards the
 * action id, axis value and button state to the abstract OnValueChanged. Subclasses may replace
 * the subscription and use ApplyValueOnAxis to overwrite one component of a vector.
 */
using TellaDor.Events;
using Rewired;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.VR
{
    public abstract class VehicleMovable : MonoBehaviour
    {
        [Inject]
        protected IInputService inputService;

        public string helpName = "";
        [ActionIdProperty(typeof(RewiredActions))]
        public int signal = 11;

        public Transform transformToMove;


        public enum Axis { X, Y, Z };

        private void Start()
        {
            SubscribeToInput();
        }

        private void OnDestroy()
        {
            UnsubscribeToInput();
        }

        protected virtual void SubscribeToInput() {
            // Both press and release go to one callback. Subclasses tell them apart through the
            // pressedValue argument.
            inputService.SubscribeButtonPressed(InputCallback, signal);
            inputService.SubscribeButtonReleased(InputCallback, signal);
        }

        protected virtual void UnsubscribeToInput()
        {
            // Must mirror SubscribeToInput with the same callback and signal so the same handlers
            // are removed.
            inputService.UnsubscribeButtonPressed(InputCallback, signal);
            inputService.UnsubscribeButtonReleased(InputCallback, signal);
        }

        protected void InputCallback(InputEventData data) {
            OnValueChanged(data.GetActionId(), data.GetAxis(), data.GetButton());
        }

        public abstract void OnValueChanged(int signal, float axisValue, bool pressedValue);

        /// <summary>
        /// Vector3 is a struct, so the caller's vector is untouched. For example, axis Y with (10,
        /// 20, 30) and 5 returns (10, 5, 30).
        /// </summary>
        public Vector3 ApplyValueOnAxis(Axis axis, Vector3 baseValue, float valueToApply){
            if (axis == Axis.X) baseValue.x = valueToApply;
            if (axis == Axis.Y) baseValue.y = valueToApply;
            if (axis == Axis.Z) baseValue.z = valueToApply;
            return baseValue;
        }

    }
}
