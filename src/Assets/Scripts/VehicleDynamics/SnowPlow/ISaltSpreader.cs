// The salt spreader of a snow removal vehicle: on/off and level, with the amount of salt it spreads.
using System;

namespace VehicleDynamics
{
    public interface ISaltSpreader
    {
        event Action OnChangeSaltSpreaderStatus;

        bool IsOn { get; }
        float Input { get; }
        float SpreadRate { get; }

        void SetOn(bool isOn);
        void SetSaltSpreaderInput(float level);
    }
}
