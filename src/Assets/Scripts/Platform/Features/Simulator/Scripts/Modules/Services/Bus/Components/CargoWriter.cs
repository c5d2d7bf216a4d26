/*
 * Copies the cargo component's FillLevel() result to the data bus under CargoFillRate on each
 * Write; the bus and the component come from ComponentWriter.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class CargoWriter : ComponentWriter<ICargo, CargoWriter>, IBusWriter

    {
        public void Write()
        {
			bus.Write(DataBusKey.CargoFillRate, component.FillLevel());
        }


        public void Dispose()
        {
        }
    }
}
