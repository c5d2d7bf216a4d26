// Stand-in for the iTS traffic system (TS*): a traffic car's AI and navigation. The navigation holds the lane/waypoint state
// and the path of lanes to follow; the AI holds the car's size, speeds and state. Cars are not driven here.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
    // One step of a path: keep on a lane, or turn into one of its connectors.
    public class TSNextLaneSelection
    {
        public int nextLane;
        public int nextConnector = -1;
        public bool isConnector;

        public TSNextLaneSelection(int nextLane) { this.nextLane = nextLane; }

        public TSNextLaneSelection(int nextLane, int nextConnector, bool isConnector)
        {
            this.nextLane = nextLane;
            this.nextConnector = nextConnector;
            this.isConnector = isConnector;
        }
    }

    // A point reserved by this car: lane, point, and connector (-1 when on the lane itself).
    public class TSReservedPoints
    {
        public int lane;
        public int point;
        public int connector = -1;
    }

    public TSLaneInfo[] lanes;
    public TSPoints[] waypoints;
    public TSPoints[] lastWaypoints;
    public int currentLane;
    public int currentWaypoint;
    public int currentWaypointOnCar;
    public int previousWaypointSteer;
    public int lastLane;
    public int lastLaneIndex;
    public int lastConnectorIndex = -1;
    public int selectedConnector;
    public TSLaneConnector lastSelectedConnector;
    public bool travelingOnConector;
    public bool wasTravelingOnConnector;
    public bool starting;
    public Vector3 RelativeWaypointPosition;
    public Vector3 RelativeWaypointPositionOnCar;
    public float relativeWPosMagnitude;
    // km/h.
    public float currentMaxSpeed;
    public float CarOcupationLenght;
    public float carLength = 4.5f;
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();
    public readonly List<TSNextLaneSelection> path = new List<TSNextLaneSelection>();
    public readonly List<int> ocupiedLanes = new List<int>();

    public virtual void Initialize()
    {
        path.Clear();
        reservedPoints.Clear();
        ocupiedLanes.Clear();
    }

    // Adds the next step from the current lane: the first connector when the lane has some, else stays on the lane.
    public void AddNextTrackToPath()
    {
        if (lanes == null || currentLane < 0 || currentLane >= lanes.Length) return;
        TSLaneInfo lane = lanes[currentLane];
        path.Add(lane.connectors.Length > 0
            ? new TSNextLaneSelection(currentLane, 0, true)
            : new TSNextLaneSelection(currentLane));
    }

    // Replaces the path with a given one.
    public void AddNextTrackToPath(List<TSNextLaneSelection> newPath)
    {
        path.Clear();
        path.AddRange(newPath);
    }

    public void AddOcupiedLane(int lane)
    {
        if (!ocupiedLanes.Contains(lane)) ocupiedLanes.Add(lane);
    }

    public void GetLaneMaxSpeed()
    {
        if (lanes != null && currentLane >= 0 && currentLane < lanes.Length)
            currentMaxSpeed = Math.Min(currentMaxSpeed <= 0f ? float.MaxValue : currentMaxSpeed, lanes[currentLane].maxSpeed);
    }

    // The length of lane the car occupies: its length plus a safety gap of half of it.
    public void SetCarOccupationLength() => CarOcupationLenght = carLength * 1.5f;
}

public class TSTrafficAI : MonoBehaviour
{
    public TSLaneInfo.VehicleType myVehicleType = TSLaneInfo.VehicleType.Light;
    public float carWidth = 1.8f;
    public float carHeight = 1.5f;
    public float carDepth = 4.5f;
    // km/h.
    public float _maxCarSpeed = 80f;
    public float CarSpeed;
    public bool fullStop;
    public bool ForcedRespawn;
    public bool paused;
    public bool aiEnabled;
    public bool initialized;
    public Action OnFarRange;
    public List<Transform> players = new List<Transform>();
    public List<float> brakeSpeeds = new List<float>();
    public TSPoints currenPoint;
    public TSLaneConnector currentConnector;
    public int previousWaypointCurve;
    public int nextPathIndex;
    public float segDistance;
    public int lane;

    public float MaxCarSpeed => _maxCarSpeed;

    public virtual void Initialize() => initialized = true;

    public virtual void InitializeMe()
    {
        Initialize();
        Enable(true);
    }

    public virtual void Enable(bool enable)
    {
        aiEnabled = enable;
        if (!enable) CarSpeed = 0f;
    }

    public void Pause()
    {
        paused = true;
        CarSpeed = 0f;
    }

    public void Resume() => paused = false;
}
