// Stand-in for the iTS traffic system (TS*): the road network the traffic drives on. TSMainManager holds the lanes; a lane
// holds its points and its connectors to other lanes; points are reserved by the cars that will pass them.
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TSPoints
{
    public Vector3 point;
    public float distanceToNextPoint;
    // Instance id of the navigator that reserved the point (0 = free) and its car.
    public int reservationID;
    public TSTrafficAI carwhoReserved;
    // The points of other connectors that cross this one.
    public TSPoints[] otherConnectorsPoints = new TSPoints[0];
}

[System.Serializable]
public class TSLaneConnector
{
    public enum Direction { Straight, Left, Right }

    public TSPoints[] points = new TSPoints[0];
    public int nextLane = -1;
    public Direction direction = Direction.Straight;
    public int priority;
    public bool userForcedStop;
    public bool connectorReservedByTrafficLight;
}

[System.Serializable]
public class TSLaneInfo
{
    [Flags]
    public enum VehicleType
    {
        Light = 1 << 0,
        Medium = 1 << 1,
        Heavy = 1 << 2,
        Train = 1 << 3,
        Taxi = 1 << 4,
        Bus = 1 << 5,
        Pedestrians = 1 << 6,
        crossing = 1 << 7
    }

    public TSPoints[] points = new TSPoints[0];
    public TSLaneConnector[] connectors = new TSLaneConnector[0];
    public List<Vector3> middlePoints = new List<Vector3>();
    public Vector3 conectorA;
    public VehicleType vehicleType = VehicleType.Light | VehicleType.Medium | VehicleType.Heavy;
    public TSTrafficLight trafficLight;
    // km/h.
    public float maxSpeed = 50f;
    // Fraction 0..1 of the lane the spawner may fill, and percent of it filled now.
    public float trafficDensity = 0.5f;
    public float totalOcupation;
    // Metres.
    public float totalDistance;
    // Index in TSMainManager.lanes of the lane next to this one on its right, going the same way; -1 when none.
    public int laneLinkRight = -1;
}

// Presets of vehicle kinds the network accepts.
public class TSVehicleTypePreset
{
    public string name;
    public TSLaneInfo.VehicleType vehicleType;
}

public class TSMainManager : MonoBehaviour
{
    public TSLaneInfo[] lanes = new TSLaneInfo[0];
    public List<TSVehicleTypePreset> vehicleTypePresets = new List<TSVehicleTypePreset>();
}

// A traffic light: its lights cycle; lightToPlay is the index of the one on. While it is not green it holds the connectors it
// rules (those marked connectorReservedByTrafficLight on the lanes that name it): their first point is reserved by it.
public class TSTrafficLight : MonoBehaviour
{
    public enum LightType { Green, Yellow, Red, Off }

    [Serializable]
    public class TSLight
    {
        public LightType lightType;
        public float lightTime = 10f;
    }

    public TSLight[] lights = { new TSLight { lightType = LightType.Green }, new TSLight { lightType = LightType.Yellow, lightTime = 3f }, new TSLight { lightType = LightType.Red } };
    public int lightToPlay;
    public bool initialized;

    TSMainManager manager;

    public void Initialize()
    {
        initialized = true;
        if (lightToPlay < 0 || lightToPlay >= lights.Length) lightToPlay = 0;
        manager = FindObjectOfType<TSMainManager>();
    }

    void Update()
    {
        if (!initialized || manager == null || lights.Length == 0) return;
        LightType on = lights[lightToPlay].lightType;
        int id = on == LightType.Green || on == LightType.Off ? 0 : GetInstanceID();
        foreach (TSLaneInfo lane in manager.lanes)
            if (lane.trafficLight == this)
                foreach (TSLaneConnector connector in lane.connectors)
                {
                    if (!connector.connectorReservedByTrafficLight || connector.points.Length == 0) continue;
                    TSPoints first = connector.points[0];
                    if (first.reservationID == 0 || first.reservationID == GetInstanceID()) first.reservationID = id;
                }
    }

    // Switches to the first light of the given kind.
    public void SetState(LightType lightType)
    {
        int i = Array.FindIndex(lights, l => l.lightType == lightType);
        if (i >= 0) lightToPlay = i;
    }
}
