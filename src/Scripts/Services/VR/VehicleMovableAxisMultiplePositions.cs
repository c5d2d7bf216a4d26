/*
 * Sets one rotation axis to the graphic value of whichever listed signal fires. Press and release
 * of every entry's signal are subscribed. Update falls back to the position of the component's own
 * signal when no other listed button is held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.VR
{
    public class VehicleMovableAxisMultiplePositions : VehicleMovable
    {
        public Axis buttonAxis = Axis.Y;
        public List<SignalValue> values = new List<SignalValue>();

        protected override void SubscribeToInput()
        {
            foreach (var s in values)
            {
                inputService.SubscribeButtonPressed(InputCallback, s.signal);
                inputService.SubscribeButtonReleased(InputCallback, s.signal);
            }
        }

        protected override void UnsubscribeToInput()
        {
            foreach (var s in values)
            {
                inputService.UnsubscribeButtonPressed(InputCallback, s.signal);
                inputService.UnsubscribeButtonReleased(InputCallback, s.signal);
            }
        }

        public override void OnValueChanged(int signal, float axisValue, bool pressedValue)
        {
            // Press and release both apply the firing signal's position, because pressedValue is
            // ignored. The last event decides the pose.
            Apply(signal);
        }

        //Si apilamos 2 botones, cuando quitamos uno no se genera el evento, asi que lo arreglamos con un update que chequea cuando es que no se aplica.
        private void Update()
        {
            foreach (var s in values)
            {
                // The component's own signal is the rest position. Any other listed button still
                // held keeps the current pose.
                if (s.signal == signal) continue;
                if(inputService.GetButton(s.signal)) return;
            }
            // If the own signal has no entry in values, Apply finds nothing and leaves the
            // transform unchanged.
            Apply(signal);
        }

        private void Apply(int signal)
        {
            // With duplicate entries for one signal, only the first one's graphic value is used.
            var resValues = values.Where(c => c.signal == signal).ToList();
            if (!resValues.Any()) return;
            transformToMove.localEulerAngles = ApplyValueOnAxis(buttonAxis, transformToMove.localEulerAngles, resValues[0].graphicValue);
        }

    }
}
