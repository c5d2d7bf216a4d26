// Stand-in for the iTS traffic system (TS*): the spawner base that keeps the pool of traffic cars (their AI, transform,
// position and whether they are parked far away), keeps amount of them placed on the lanes, and the traffic volumes; the
// project's spawner derives from it.
using System.Collections.Generic;
using UnityEngine;

// A zone limiting how many traffic cars may be in it.
[RequireComponent(typeof(BoxCollider))]
public class TSTrafficVolume : MonoBehaviour
{
    public int maxAllowedCars = 10;
    public List<TSTrafficAI> carsOnThisSection = new List<TSTrafficAI>();

    // A car leaving the zone is no longer counted in it.
    void OnTriggerExit(Collider other)
    {
        TSTrafficAI car = other.GetComponentInParent<TSTrafficAI>();
        if (car != null) carsOnThisSection.Remove(car);
    }
}

// A trigger that wakes up the cars assigned to it.
public class TSEventTrigger : MonoBehaviour
{
    public List<TSTrafficAI> cars = new List<TSTrafficAI>();
}

public class TSTrafficSpawner : MonoBehaviour
{
    public TSMainManager manager;
    public bool initializeOnStart = true;
    public int amount = 20;
    public int totalAmountOfCars;
    public float maxDistance = 200f;
    public float offset = 20f;
    public float initialNotSpawningRadius = 50f;
    public float respawnAltitude = 0.5f;
    public Vector3 globalPointOffset;
    public Vector3 unusedCarsPosition;
    public TSEventTrigger[] eventTriggers = new TSEventTrigger[0];

    protected bool close;
    protected bool weHaveEventTriggers;
    protected float maxDistanceSQRMax;
    protected float maxDistanceSQRMin;
    protected Vector3 myPosition;
    protected int currentVolume = -1;
    protected int _totalFarCars;
    protected Transform trafficCarsParent;
    protected TSTrafficAI[] trafficCars = new TSTrafficAI[0];
    protected Transform[] trafficCarsTransform = new Transform[0];
    protected bool[] trafficCarsFarIndexes = new bool[0];
    protected Vector3[] trafficCarsPositions = new Vector3[0];
    protected TSTrafficVolume[] trafficVolumes = new TSTrafficVolume[0];

    public TSTrafficAI[] TrafficCars => trafficCars;

    readonly List<TSTrafficAI> addedCars = new List<TSTrafficAI>();
    bool initialized;

    protected virtual void Awake() { }

    protected virtual void OnEnable()
    {
        weHaveEventTriggers = eventTriggers != null && eventTriggers.Length > 0;
    }

    protected virtual void OnDestroy()
    {
        addedCars.Clear();
    }

    // Each frame: while fewer than amount cars are placed, parked cars are placed again (PlaceCar); then the placed cars within
    // reach of the spawner (it follows the player) are shown, and those beyond it, beyond amount (the last first) or to be
    // respawned (ForcedRespawn) are parked far away.
    protected virtual void Update()
    {
        if (!initialized || trafficCars == null) return;
        myPosition = transform.position;
        int placed = 0;
        for (int i = 0; i < trafficCars.Length; i++)
            if (trafficCars[i] != null && !trafficCarsFarIndexes[i]) placed++;
        for (int i = 0; i < trafficCars.Length && placed < amount; i++)
            if (trafficCars[i] != null && trafficCarsFarIndexes[i] && PlaceCar(i)) placed++;
        for (int i = trafficCars.Length - 1; i >= 0; i--)
        {
            if (trafficCars[i] == null || trafficCarsFarIndexes[i]) continue;
            if (placed > amount || trafficCars[i].ForcedRespawn || (trafficCarsTransform[i].position - myPosition).sqrMagnitude > maxDistanceSQRMax)
            {
                RemoveCar(i);
                placed--;
            }
            else if (!trafficCars[i].gameObject.activeSelf) trafficCars[i].gameObject.SetActive(true);
        }
    }

    // Places a parked car at a free point (FreePoint) of a lane that takes its kind, searched from a random lane and point:
    // the car drives on from there. False when no lane has one.
    protected bool PlaceCar(int carIndex)
    {
        TSTrafficAI car = trafficCars[carIndex];
        TSNavigation navigator = car.GetComponent<TSNavigation>();
        int firstLane = Random.Range(0, manager.lanes.Length);
        for (int l = 0; l < manager.lanes.Length; l++)
        {
            int laneIndex = (firstLane + l) % manager.lanes.Length;
            TSLaneInfo lane = manager.lanes[laneIndex];
            if ((lane.vehicleType & car.myVehicleType) == 0 || lane.points.Length < 2) continue;
            int firstPoint = Random.Range(0, lane.points.Length - 1);
            for (int p = 0; p < lane.points.Length - 1; p++)
            {
                int point = (firstPoint + p) % (lane.points.Length - 1);
                if (!FreePoint(lane, point, navigator.CarOcupationLenght)) continue;
                if (currentVolume != -1) trafficVolumes[currentVolume].carsOnThisSection.Add(car);
                navigator.Initialize();
                navigator.lanes = manager.lanes;
                navigator.currentLane = navigator.lastLane = navigator.lastLaneIndex = laneIndex;
                navigator.waypoints = navigator.lastWaypoints = lane.points;
                navigator.currentWaypoint = point + 1;
                navigator.travelingOnConector = navigator.wasTravelingOnConnector = false;
                navigator.lastSelectedConnector = null;
                navigator.currentMaxSpeed = Mathf.Min(lane.maxSpeed, car.MaxCarSpeed);
                navigator.AddNextTrackToPath();
                navigator.AddOcupiedLane(laneIndex);
                car.transform.position = lane.points[point].point + globalPointOffset + Vector3.up * respawnAltitude;
                car.transform.rotation = Quaternion.LookRotation(lane.points[point + 1].point - lane.points[point].point);
                car.Initialize();
                car.Enable(true);
                trafficCarsFarIndexes[carIndex] = false;
                _totalFarCars--;
                return true;
            }
        }
        return false;
    }

    // A point where a car may appear: within reach, outside the not-spawning radius, in a traffic volume with room, with the
    // car's occupation length of lane ahead of it and no placed car nearer than that length.
    bool FreePoint(TSLaneInfo lane, int point, float length)
    {
        Vector3 position = lane.points[point].point + globalPointOffset;
        float distance = (position - myPosition).magnitude;
        if (distance < initialNotSpawningRadius || distance > maxDistance || !CheckTrafficVolume(out currentVolume, position)) return false;
        float room = 0f;
        for (int p = point; p < lane.points.Length && room < length; p++) room += lane.points[p].distanceToNextPoint;
        if (room < length) return false;
        for (int i = 0; i < trafficCars.Length; i++)
            if (trafficCars[i] != null && !trafficCarsFarIndexes[i] && (trafficCarsTransform[i].position - position).sqrMagnitude < length * length) return false;
        return true;
    }

    // Sets the spawner up and places the first cars.
    public void InitializeMe()
    {
        if (manager == null) manager = FindObjectOfType<TSMainManager>();
        myPosition = transform.position;
        if (trafficCarsParent == null) trafficCarsParent = new GameObject("Traffic Cars").transform;
        AddCarsStart();
    }

    // The size of a car from its colliders (a 4.5 x 1.5 x 1.8 m box when it has none).
    protected Bounds CarSize(GameObject car)
    {
        Collider[] colliders = car.GetComponentsInChildren<Collider>(true);
        if (colliders.Length == 0) return new Bounds(car.transform.position, new Vector3(1.8f, 1.5f, 4.5f));
        Bounds b = colliders[0].bounds;
        for (int i = 1; i < colliders.Length; i++) b.Encapsulate(colliders[i].bounds);
        return b;
    }

    // Whether a car may appear at a point: not when the point is in a traffic volume already full.
    // volumeIndex is the volume the point is in, -1 when none.
    protected bool CheckTrafficVolume(out int volumeIndex, Vector3 point)
    {
        volumeIndex = -1;
        if (trafficVolumes == null) return true;
        for (int i = 0; i < trafficVolumes.Length; i++)
        {
            TSTrafficVolume volume = trafficVolumes[i];
            if (volume == null) continue;
            BoxCollider box = volume.GetComponent<BoxCollider>();
            if (box == null || !box.bounds.Contains(point)) continue;
            volumeIndex = i;
            return volume.carsOnThisSection.Count < volume.maxAllowedCars;
        }
        return true;
    }

    // Base placement: the spawner starts with no car; the project's spawner places its own.
    protected virtual void AddCarsStart()
    {
        if (totalAmountOfCars < amount) totalAmountOfCars = amount;
        maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
        maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);
        Initialize();
    }

    protected void Initialize() => initialized = true;

    public virtual GameObject InstantiateVehicle(GameObject prefab) => prefab;

    protected virtual void InitializeVehicle(ref GameObject car) { }

    // Adds a car to the pool.
    protected void AddTrafficCar(ref TSTrafficAI car)
    {
        if (!addedCars.Contains(car)) addedCars.Add(car);
        int index = System.Array.IndexOf(trafficCars, null);
        if (index >= 0)
        {
            trafficCars[index] = car;
            trafficCarsTransform[index] = car.transform;
        }
    }

    // Gives the car to the event trigger of the given index (cycling over the triggers).
    protected void AssignCarToEvenTrigger(TSTrafficAI car, int carIndex)
    {
        if (!weHaveEventTriggers) return;
        eventTriggers[carIndex % eventTriggers.Length].cars.Add(car);
    }

    // Parks a car far away: its AI stops and its place in the traffic volumes is freed.
    protected virtual void RemoveCar(int carIndex)
    {
        if (carIndex < 0 || carIndex >= trafficCars.Length || trafficCars[carIndex] == null) return;
        TSTrafficAI car = trafficCars[carIndex];
        car.Enable(false);
        foreach (TSTrafficVolume volume in trafficVolumes)
            if (volume != null) volume.carsOnThisSection.Remove(car);
        if (!trafficCarsFarIndexes[carIndex]) _totalFarCars++;
        trafficCarsFarIndexes[carIndex] = true;
    }
}

// iTS's simple car physics folder namespace, imported by the project's spawner.
namespace Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts { internal static class NamespaceMarker { } }
