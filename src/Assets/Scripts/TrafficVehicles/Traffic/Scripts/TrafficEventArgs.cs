using System;

// The project's traffic network events of the user vehicle: a lane or point change, and a stop, yield or traffic
// light met ahead on its way.
namespace TellaDor.Services
{
    public class LaneChangedEventArgs : EventArgs
    {
        public int Lane { get; private set; }
        public int Point { get; private set; }
        public int Connector { get; private set; }
        public int LaneDirection { get; private set; }
        public int PreviousLane { get; private set; }
        public int PreviousConnector { get; private set; }

        public LaneChangedEventArgs(int lane, int point, int connector, int laneDirection, int previousLane, int previousConnector)
        {
            Lane = lane;
            Point = point;
            Connector = connector;
            LaneDirection = laneDirection;
            PreviousLane = previousLane;
            PreviousConnector = previousConnector;
        }
    }

    public class StopConnectorEventArgs : EventArgs
    {
        public TSPoints Point { get; private set; }

        public StopConnectorEventArgs(TSPoints point)
        {
            Point = point;
        }
    }

    public class YieldConnectorEventArgs : EventArgs
    {
        public TSPoints Point { get; private set; }

        public YieldConnectorEventArgs(TSPoints point)
        {
            Point = point;
        }
    }

    public class TrafficLightEventArgs : EventArgs
    {
        public TSTrafficLight TrafficLight { get; private set; }

        public TrafficLightEventArgs(TSTrafficLight trafficLight)
        {
            TrafficLight = trafficLight;
        }
    }

    // A traffic vehicle near the user vehicle: what it is, how far along the lane, the point it is on and whether it
    // is ahead.
    public class VehicleAroundEventsArg : EventArgs
    {
        public TrafficVehicleData Vehicle { get; private set; }
        public float Distance { get; private set; }
        public TSPoints Point { get; private set; }
        public bool IsFront { get; private set; }
        public bool IsEmergencyCar { get; set; }

        public VehicleAroundEventsArg(TrafficVehicleData vehicle, float distance, TSPoints point, bool isFront)
        {
            Vehicle = vehicle;
            Distance = distance;
            Point = point;
            IsFront = isFront;
        }
    }

    public class TrafficVehicleData
    {
        public TSLaneInfo.VehicleType VehicleType { get; private set; }
        public float Speed { get; private set; }
        public float Length { get; private set; }
        public float Height { get; private set; }

        public TrafficVehicleData(TSLaneInfo.VehicleType vehicleType, float speed, float length, float height)
        {
            VehicleType = vehicleType;
            Speed = speed;
            Length = length;
            Height = height;
        }
    }

    // Where a networked traffic entity is to be placed once it has spawned: pose, lane and point (-1 when free).
    public class TargetTransform
    {
        public UnityEngine.Vector3 position;
        public UnityEngine.Quaternion rotation;
        public int lane;
        public int point;

        public TargetTransform(UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, int lane, int point)
        {
            this.position = position;
            this.rotation = rotation;
            this.lane = lane;
            this.point = point;
        }
    }
}
