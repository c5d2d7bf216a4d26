using System;
using TellaDor.Services;
using UnityEngine;

// The project's locator of the user vehicle on the iTS traffic network (a child of the vehicle): the nearest lane
// point (and connector) to the vehicle, the distance to it, and an event each time the lane or point changes. After a
// respawn the position is searched again from scratch and reported as a forced update.
public class SMKTrafficPlayerFinder : MonoBehaviour
{
    private const float SearchRadius = 30f;

    public int laneFound = -1;
    public int pointFound;
    public int connectorFound = -1;

    public float CurrentDistanceToPoint { get; private set; } = float.MaxValue;

    public event EventHandler<LaneChangedEventArgs> LaneChanged;
    public event Action<LaneChangedEventArgs> ForcedLaneUpdating;

    private TSMainManager manager;
    private int previousLane = -1;
    private int previousConnector = -1;

    public void Initialize(TSMainManager manager)
    {
        this.manager = manager;
    }

    public void VehicleRespawn()
    {
        laneFound = pointFound = connectorFound = -1;
        previousLane = previousConnector = -1;
        if (Search())
            ForcedLaneUpdating?.Invoke(CurrentArgs());
    }

    private void Update()
    {
        int lane = laneFound, point = pointFound, connector = connectorFound;
        if (Search() && (lane != laneFound || point != pointFound || connector != connectorFound))
        {
            if (lane != laneFound || connector != connectorFound)
            {
                previousLane = lane;
                previousConnector = connector;
            }
            LaneChanged?.Invoke(this, CurrentArgs());
        }
    }

    private LaneChangedEventArgs CurrentArgs()
    {
        return new LaneChangedEventArgs(laneFound, pointFound, connectorFound, LaneDirection(), previousLane, previousConnector);
    }

    // +1 when the vehicle faces the lane's way, -1 when it drives against it.
    private int LaneDirection()
    {
        TSPoints[] points = PointsOf(laneFound, connectorFound);
        if (points == null || points.Length < 2)
            return 1;
        int next = Mathf.Min(pointFound + 1, points.Length - 1);
        int previous = next - 1;
        Vector3 laneWay = points[next].point - points[previous].point;
        return Vector3.Dot(laneWay, transform.forward) >= 0f ? 1 : -1;
    }

    private bool Search()
    {
        if (manager == null || manager.lanes == null)
            return false;

        Vector3 position = transform.position;
        float best = SearchRadius * SearchRadius;
        bool found = false;

        for (int l = 0; l < manager.lanes.Length; l++)
        {
            TSLaneInfo lane = manager.lanes[l];
            if (lane == null)
                continue;
            found |= Closest(lane.points, l, -1, position, ref best);
            for (int c = 0; c < lane.connectors.Length; c++)
                found |= Closest(lane.connectors[c].points, l, c, position, ref best);
        }

        if (found)
            CurrentDistanceToPoint = Mathf.Sqrt(best);
        return found;
    }

    private bool Closest(TSPoints[] points, int lane, int connector, Vector3 position, ref float best)
    {
        bool found = false;
        for (int p = 0; p < points.Length; p++)
        {
            float distance = (points[p].point - position).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                laneFound = lane;
                connectorFound = connector;
                pointFound = p;
                found = true;
            }
        }
        return found;
    }

    private TSPoints[] PointsOf(int lane, int connector)
    {
        if (manager == null || lane < 0 || lane >= manager.lanes.Length)
            return null;
        return connector >= 0 ? manager.lanes[lane].connectors[connector].points : manager.lanes[lane].points;
    }
}
