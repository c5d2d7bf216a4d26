/*
 * Each Write publishes the ramp state: a flag that is true unless the ramp is fully retracted, and
 * the raw state as an integer.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class RampWriter : ComponentWriter<IRampControl, RampWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.ExtendedRamp, !component.MainState.Equals(RampControl.State.Retracted));
            bus.Write(DataBusKey.StatusRamp, (int)component.MainState);
        }

        public void Dispose() { }
    }
}
