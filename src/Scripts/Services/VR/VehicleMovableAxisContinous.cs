/*
 * Polls the signal's axis every frame and sets one local Euler angle from it. The value is clamped
 * to the range between the two input values, then scaled between the two graphic values. An
 * optional renderer changes colour while the axis is above 0.05.
 */
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisContinous : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        [SerializeField]
        public FloatPair topValue = new FloatPair(0, 0);
        [SerializeField]
        public FloatPair bottomValue = new FloatPair(0, 0);
        [SerializeField]
        public Renderer feedbackRenderer;
        [SerializeField]
        public Color feedbackColor;
        private Color initialColor;
        /// <summary>
        /// Replaces event subscription with nothing, since Update polls. It only records the
        /// renderer's starting colour, once at Start.
        /// </summary>
        protected override void SubscribeToInput()
        {
            if (ObjectUtil.IsNull(feedbackRenderer)) return;
            initialColor = feedbackRenderer.sharedMaterial.color;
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
            ApplyColor(value);
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, GetScaledValue(value));
        }

        private void ApplyColor (float value)
        {
            if (ObjectUtil.IsNull(feedbackRenderer)) return;
            // Values at or below 0.05 restore the starting colour. Changing sharedMaterial affects
            // every renderer that uses that material.
            Color colorToSet = value <= 0.05f ? initialColor : feedbackColor;
            feedbackRenderer.sharedMaterial.color = colorToSet;
        }

        private float GetScaledValue(float value)
        {
            // The clamp expects bottomValue.inputValue not above topValue.inputValue. With inputs
            // 0 and 1, an axis of 1.3 becomes 1.
            float topChecked = Mathf.Clamp(value, bottomValue.inputValue, topValue.inputValue); 
            return MathUtils.Scale(topChecked, bottomValue.inputValue, topValue.inputValue, bottomValue.graphicValue, topValue.graphicValue);
        }

    }
}
