// The other half of the partial BusStopPassengersDescriptor: the margin added around the bus stop's area for its trigger.
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public partial class BusStopPassengersDescriptor
    {
        public Vector3 marginBusStopArea;
    }
}
