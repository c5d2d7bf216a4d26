/*
 * Polls the signal's axis every frame to turn a wheel on one local axis, Z by default. The axis
 * value is clamped to between bottomAxisValue and topAxisValue, then scaled to an angle around
 * center. The direction is reversed, so the bottom input maps to center plus side.
 */
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableWheelContinous : VehicleMovable
    {
        public Axis buttonAxis = Axis.Z;
        public float bottomAxisValue = -0.9f;
        public float topAxisValue = 0.9f;

        public float center = 180f;
        public float side = 570f;

        /// <summary>
        /// Left empty so no press or release events are registered; Update polls instead.
        /// </summary>
        protected override void SubscribeToInput() {
            //no need for events, always update
        }

        private void Update()
        {
            //For axis always assume its pressed
            OnValueChanged(signal, inputService.GetAxis(signal), true);
        }

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, GetScaledValue(value));
        }

        private float GetScaledValue(float value)
        {
            // With the defaults, -0.9 is paired with 750 (180 + 570) and 0.9 with -390 (180 -
            // 570). Inputs beyond ±0.9 are held at those ends.
            return MathUtils.Scale(Mathf.Clamp(value, bottomAxisValue, topAxisValue), bottomAxisValue, topAxisValue, center + side, center - side);
        }
    }
}
