using System.Collections.Generic;

// The project's description of the lane the user vehicle is on: its index and iTS lane, its direction, the connector
// the vehicle is taking (if any) and the vehicle types the lane allows.
namespace TellaDor.Services
{
    public class LaneInfo
    {
        public int Id = -1;
        public TSLaneInfo Lane;
        public int LaneDirection;
        public TSLaneConnector Connector;
        public List<TSLaneInfo.VehicleType> AllowedVehicleTypes = new List<TSLaneInfo.VehicleType>();
    }
}
