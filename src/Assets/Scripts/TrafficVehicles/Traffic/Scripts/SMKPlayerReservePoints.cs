using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

// The project's reservation of the traffic network points ahead of the user vehicle (beside its player finder): the
// points are marked with the vehicle's reservation id so the traffic AI yields to it, and a stop or a traffic light at
// the end of the lane ahead is reported once as the vehicle comes to it.
public class SMKPlayerReservePoints : MonoBehaviour
{
    private const int PointsAhead = 5;
    private static int nextId = 100000;

    public int Id { get; private set; }
    public bool AllowedReserveAfterPriority { get; set; }

    public event EventHandler<StopConnectorEventArgs> StopConnectorFound;
    public event EventHandler<TrafficLightEventArgs> TrafficLightFound;

    private readonly List<TSPoints> reserved = new List<TSPoints>();
    private SMKTrafficPlayerFinder finder;
    private TSMainManager manager;
    private int announcedLane = -1;

    private void Awake()
    {
        Id = nextId++;
        finder = GetComponent<SMKTrafficPlayerFinder>();
    }

    private void Update()
    {
        if (finder == null || finder.laneFound < 0)
            return;
        if (manager == null)
            manager = FindObjectOfType<TSMainManager>();
        if (manager == null || finder.laneFound >= manager.lanes.Length)
            return;

        TSLaneInfo lane = manager.lanes[finder.laneFound];
        TSPoints[] points = finder.connectorFound >= 0 ? lane.connectors[finder.connectorFound].points : lane.points;
        Reserve(points, finder.pointFound);

        if (finder.connectorFound < 0 && announcedLane != finder.laneFound && finder.pointFound >= points.Length - PointsAhead)
        {
            announcedLane = finder.laneFound;
            foreach (TSLaneConnector connector in lane.connectors)
            {
                if (connector.userForcedStop && connector.points.Length > 0)
                {
                    StopConnectorFound?.Invoke(this, new StopConnectorEventArgs(connector.points[0]));
                    break;
                }
            }
            if (lane.trafficLight != null)
                TrafficLightFound?.Invoke(this, new TrafficLightEventArgs(lane.trafficLight));
        }
    }

    private void Reserve(TSPoints[] points, int from)
    {
        Release();
        for (int i = Mathf.Max(from, 0); i < points.Length && i < from + PointsAhead; i++)
        {
            TSPoints point = points[i];
            if (point.reservationID != 0 && point.reservationID != Id && !AllowedReserveAfterPriority)
                continue;
            point.reservationID = Id;
            reserved.Add(point);
        }
    }

    private void Release()
    {
        foreach (TSPoints point in reserved)
        {
            if (point.reservationID == Id)
                point.reservationID = 0;
        }
        reserved.Clear();
    }

    public IEnumerator<float> UnReservePointsImmediate()
    {
        Release();
        announcedLane = -1;
        AllowedReserveAfterPriority = false;
        yield break;
    }

    private void OnDisable()
    {
        Release();
    }
}
