/*
 * Moves the transform along one local axis, to pressedPosition while the button is down and back
 * to initialPosition on release.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovablePressButton : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        public float initialPosition = 0;
        public float pressedPosition = 0;
        
        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            if (pressedValue) Apply(pressedPosition);
            else Apply(initialPosition);
        }

        private void Apply(float value)
        {
            // Only the chosen axis of localPosition changes; the other two keep their values.
            transformToMove.localPosition = ApplyValueOnAxis(buttonAxis, transformToMove.localPosition, value);
        }
    }
}
