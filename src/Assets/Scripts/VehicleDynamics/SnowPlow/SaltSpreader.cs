// The salt spreader of a snow removal vehicle: spreads at the chosen level while switched on.
using System;
using UnityEngine;

namespace VehicleDynamics
{
    [Serializable]
    public class SaltSpreader : ISaltSpreader
    {
        [SerializeField] private float maxSpreadRate = 40f;

        public event Action OnChangeSaltSpreaderStatus;

        public bool IsOn { get; private set; }
        public float Input { get; private set; }
        public float SpreadRate => IsOn ? Input * maxSpreadRate : 0f;

        public void SetOn(bool isOn)
        {
            if (IsOn == isOn) return;
            IsOn = isOn;
            OnChangeSaltSpreaderStatus?.Invoke();
        }

        public void SetSaltSpreaderInput(float level)
        {
            Input = Mathf.Clamp01(level);
        }
    }
}
