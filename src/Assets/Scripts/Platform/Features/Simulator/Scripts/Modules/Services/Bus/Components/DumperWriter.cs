/*
 * Copies the dumper component's DumpPosition to the data bus under DumpPosition on each Write; the
 * bus and the component come from ComponentWriter.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class DumperWriter : ComponentWriter<IDumper, DumperWriter>, IBusWriter

    {
        public void Write()
        {
			bus.Write(DataBusKey.DumpPosition, component.DumpPosition);
        }


        public void Dispose()
        {
        }
    }
}
