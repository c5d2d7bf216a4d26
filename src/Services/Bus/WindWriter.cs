/*
 * Each Write rescales the drag force magnitude from a range of 0 to 20000 into a wind intensity,
 * then clamps the result to 0 to 1.
 */
using UnityEngine;


namespace TellaDor.Services.Bus
{
    public class WindWriter : ComponentWriter<IDragForce, WindWriter>, IBusWriter
    {
        public void Write()
        {
            float maxWind = 20000;
            bus.Write(DataBusKey.WindIntensity, Mathf.Clamp(MathUtils.Scale(component.ForceMagnitude, 0, maxWind, 0, 1), 0, 1));
        }

        public void Dispose() { }
    }
}
