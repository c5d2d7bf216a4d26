// Stand-in for the iTS traffic system (TS*): a traffic car's AI and navigation. The navigation holds the lane/waypoint state
// and the path of lanes to follow; the AI drives the car along it kinematically each physics step (no wheel physics):
// toward the next waypoint at up to the lane's and the car's top speed, through connectors into the next lanes; at the end of a
// lane with no way on it asks to be respawned (ForcedRespawn).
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

    // Moves on to the next waypoint; at the end of a lane or connector, goes on along the path
    // (or the lane's first connector). Returns false when there is nowhere to go, or not yet.
    internal bool NextWaypoint()
    {
        if (waypoints == null) return false;
        if (currentWaypoint + 1 < waypoints.Length)
        {
            currentWaypoint++;
            return true;
        }
        if (lanes == null || currentLane < 0 || currentLane >= lanes.Length) return false;
        TSLaneInfo lane = lanes[currentLane];
        if (!travelingOnConector)
        {
            TSNextLaneSelection step = path.Find(p => p.isConnector && p.nextLane == currentLane);
            int connector = step != null ? step.nextConnector : 0;
            if (lane.connectors.Length == 0 || connector < 0 || connector >= lane.connectors.Length) return false;
            // A connector held by its traffic light is not entered until the light frees it.
            TSLaneConnector held = lane.connectors[connector];
            if (held.connectorReservedByTrafficLight && held.points.Length > 0 && held.points[0].reservationID != 0) return false;
            if (step != null) path.Remove(step);
            lastSelectedConnector = lane.connectors[connector];
            lastConnectorIndex = connector;
            travelingOnConector = true;
            lastWaypoints = waypoints;
            waypoints = lastSelectedConnector.points;
            currentWaypoint = 0;
            return waypoints.Length > 0 || NextWaypoint();
        }
        int next = lastSelectedConnector != null ? lastSelectedConnector.nextLane : -1;
        if (next < 0 || next >= lanes.Length) return false;
        wasTravelingOnConnector = true;
        travelingOnConector = false;
        lastLane = currentLane;
        currentLane = next;
        lastLaneIndex = next;
        lastWaypoints = waypoints;
        waypoints = lanes[next].points;
        currentWaypoint = 0;
        AddOcupiedLane(next);
        GetLaneMaxSpeed();
        return waypoints.Length > 0;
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

    // Acceleration and braking, m/s².
    public float acceleration = 3f;
    public float deceleration = 6f;
    TSNavigation navigation;

    // Each physics step: speed toward the allowed speed, then move along the waypoints.
    public void FixedUpdate()
    {
        if (!aiEnabled) return;
        if (navigation == null) navigation = GetComponent<TSNavigation>();
        float dt = Time.fixedDeltaTime;
        bool canGo = !paused && !fullStop && navigation != null && navigation.waypoints != null && navigation.waypoints.Length > 0;
        float limitKmh = MaxCarSpeed;
        if (canGo && navigation.currentMaxSpeed > 0f) limitKmh = Math.Min(limitKmh, navigation.currentMaxSpeed);
        float target = canGo ? limitKmh / 3.6f : 0f;
        CarSpeed = CarSpeed < target ? Math.Min(target, CarSpeed + acceleration * dt) : Math.Max(target, CarSpeed - deceleration * dt);
        if (!canGo || CarSpeed <= 0f) return;

        float travel = CarSpeed * dt;
        Transform t = transform;
        while (travel > 0f)
        {
            if (navigation.currentWaypoint >= navigation.waypoints.Length) break;
            TSPoints wp = navigation.waypoints[navigation.currentWaypoint];
            currenPoint = wp;
            Vector3 to = wp.point - t.position;
            float distance = to.magnitude;
            if (distance > 0.001f) t.rotation = Quaternion.LookRotation(to.normalized);
            if (distance > travel)
            {
                t.position = t.position + to.normalized * travel;
                segDistance += travel;
                break;
            }
            t.position = wp.point;
            travel -= distance;
            segDistance += distance;
            if (!navigation.NextWaypoint())
            {
                CarSpeed = 0f;
                // At the end of a lane with no way on, the car is to be respawned (its spawner parks it).
                ForcedRespawn = !navigation.travelingOnConector && navigation.lanes[navigation.currentLane].connectors.Length == 0;
                break;
            }
        }
    }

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
