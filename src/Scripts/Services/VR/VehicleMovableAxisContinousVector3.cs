/*
 * Maps an input value onto a full Euler rotation. The value is scaled to a fraction between the
 * bottom and top input values, and that fraction blends the two graphic vectors.
 */
using UnityEngine;

namespace TellaDor.Services.VR
{
    public partial class VehicleMovableAxisContinousVector3 : VehicleMovable
    {

        public VehicleMovableAxisContinousVector3()
        {
            // Both pairs start at zero, so the transform stays at zero rotation until the pairs
            // are set.
            topValue = new FloatVector3Pair(0.0f, Vector3.zero);
            bottomValue = new FloatVector3Pair(0.0f, Vector3.zero);

        }
        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            Apply(axisValue);
        }

        private void Apply(float value)
        {
            transformToMove.localEulerAngles = GetScaledValue(value);
        }

        private Vector3 GetScaledValue(float value)
        {
            float percentage = MathUtils.Scale(value, bottomValue.inputValue, topValue.inputValue, 0, 1);
            // Vector3.Lerp clamps the fraction to 0..1, so values past either end hold the end
            // rotation.
            return Vector3.Lerp(bottomValue.graphicValue, topValue.graphicValue, percentage);
        }

    }
}
