/*
 * Places a supplied list of traffic vehicles onto lane waypoints and keeps the spawner's per-car
 * arrays, lane occupation and waypoint reservations in step as cars are added, parked and removed.
 * Awake turns off initialize-on-start, so InstantiateVehicle and AddCarsStart take their custom
 * branches, and AddCarsStart relies on InitializeMe having stored the vehicle list first. Each
 * vehicle's components are initialized, then the car is tested against distance, amount, volume,
 * vehicle-type, density and reservation rules. It is then either placed on a reserved stretch of
 * lane or registered as a far car parked at the unused position. RemoveCar returns a slot to that
 * parked state, and OnDestroy drops the lane graph and lists held by the spawner and its manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using TMPro;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

public class SMKTrafficSpawner : TSTrafficSpawner
{
    #region Public Fields
    /// <summary>
    /// When set and initializeOnStart is false, InstantiateVehicle creates vehicles through this
    /// container so their injected members are resolved.
    /// </summary>
    public DiContainer Container { get => _container; set => _container = value; }

    public GameObject CrashPrefab { get => _crashPrefab; set => _crashPrefab = value; }

    public GameObject BrokenCarPrefab { get => _brokenCarPrefab; set => _brokenCarPrefab = value; }

    public List<GameObject> CrossingEntities { get => _crossingEntities; set => _crossingEntities = value; }

    public List<GameObject> EmergencyCars { get => _emergencyCars; set => _emergencyCars = value; }

    /// <summary>
    /// Backed by the inherited amount; in the custom start path only list entries with index below
    /// it may be placed on a lane, and the rest are parked.
    /// </summary>
    public int Amount { get => amount; set => amount = value; }
    #endregion Public Fields

    #region Private Fields
    private DiContainer _container;
    /// <summary>
    /// Set by InitializeMe; its Count sizes every per-car array built in AddCarsStart, and its
    /// objects are placed directly rather than instantiated.
    /// </summary>
    private List<GameObject> _vehiclestoSpawn;

    [SerializeField] private GameObject _crashPrefab;
    [SerializeField] private GameObject _brokenCarPrefab;

    [SerializeField] private List<GameObject> _crossingEntities;
    [SerializeField] private List<GameObject> _emergencyCars;
    #endregion Private Fields

    #region Public Methods

    protected override void OnEnable()
    {
        close = false;
        base.OnEnable();
    }

    /// <summary>
    /// Base teardown runs first, while arrays and lanes are still intact; only afterwards are the
    /// per-car arrays, presets, entity lists and lane graph cleared and set to null.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        trafficCars = null;
        trafficCarsTransform = null;
        trafficCarsFarIndexes = null;
        trafficCarsPositions = null;
        trafficVolumes = null;
        manager.vehicleTypePresets.Clear();
        manager.vehicleTypePresets = null;

        _crossingEntities.Clear();
        _crossingEntities = null;

        _emergencyCars.Clear();
        _emergencyCars = null;

        // For each lane, the point-to-connector links are broken before the point array is
        // dropped, and the lane slot itself is nulled last.
        for (var i = 0; i < manager.lanes.Length; i++)
        {
            manager.lanes[i].connectors = null;
            for (var j = 0; j < manager.lanes[i].points.Length; j++)
            {
                for (var k = 0; k < manager.lanes[i].points[j].otherConnectorsPoints.Length; k++)
                {
                    manager.lanes[i].points[j].otherConnectorsPoints[k] = null;
                }

                manager.lanes[i].points[j].otherConnectorsPoints = null;
            }

            manager.lanes[i].points = null;
            manager.lanes[i].middlePoints.Clear();
            manager.lanes[i].middlePoints = null;
            manager.lanes[i] = null;
        }

        manager.lanes = null;
    }

    /// <summary>
    /// The list must be stored before the spawner starts adding cars, because AddCarsStart sizes
    /// its arrays from it.
    /// </summary>
    public void InitializeMe(List<GameObject> vehiclestospawn)
    {
        _vehiclestoSpawn = vehiclestospawn;

        base.InitializeMe();

        // DestroyImmediate removes trafficCarsParent within this call, so nothing later in the
        // same frame can still find it.
        DestroyImmediate(trafficCarsParent.gameObject);
    }

    /// <summary>
    /// Only moves the car and reruns its component initialization; unlike the overload below it
    /// sets no lane, waypoint or occupation data.
    /// </summary>
    public void AddCarAtPositionWithRotation(SMKTrafficAI car, Vector3 position, Quaternion rotation)
    {
        car.transform.position = position;
        car.transform.rotation = rotation;

        var gameObject = car.gameObject;
        InitializeVehicle(ref gameObject);
    }

    /// <summary>
    /// Re-seats a car at a given lane and waypoint. The object is active only while
    /// InitializeVehicle runs, and the navigator is reset to start at pointindex. The lane's
    /// occupation percentage then grows by the car's occupation length: 10 on a lane of
    /// totalDistance 200 adds round(5) = 5. The AI is enabled last, after its current point is read
    /// from the lane points just assigned.
    /// </summary>
    public void AddCarAtPositionWithRotation(TSTrafficAI car, Vector3 position, Quaternion rotation, int laneindex, int pointindex)
    {
        car.transform.position = position;
        car.transform.rotation = rotation;

        var gameObject = car.gameObject;
        var ai = car;
        var navigator = gameObject.GetComponent<SMKTrafficNavigator>();

        gameObject.SetActive(true);
        InitializeVehicle(ref gameObject);
        gameObject.SetActive(false);

        navigator.lanes = manager.lanes;
        navigator.currentWaypoint = pointindex;
        navigator.currentLane = laneindex;
        navigator.currentWaypointOnCar = pointindex;
        navigator.previousWaypointSteer = pointindex;
        navigator.waypoints = manager.lanes[laneindex].points;
        navigator.wasTravelingOnConnector = false;
        navigator.travelingOnConector = false;
        navigator.lastLane = navigator.currentLane;
        navigator.lastWaypoints = navigator.waypoints;
        navigator.lastLaneIndex = laneindex;
        navigator.RelativeWaypointPosition = Vector3.zero;
        navigator.RelativeWaypointPositionOnCar = Vector3.zero;
        navigator.relativeWPosMagnitude = 0f;
        navigator.selectedConnector = 0;
        navigator.lastSelectedConnector = null;
        navigator.starting = true;
        // The speed cap is the lower of the lane limit and the car's own maximum, e.g. lane 50 and
        // car 40 gives 40.
        navigator.currentMaxSpeed = Mathf.Min(manager.lanes[laneindex].maxSpeed, ai.MaxCarSpeed);
        navigator.AddNextTrackToPath();
        navigator.lanes[navigator.currentLane].totalOcupation += Mathf.Round(navigator.CarOcupationLenght / navigator.lanes[navigator.currentLane].totalDistance * 100f);
        navigator.AddOcupiedLane(navigator.currentLane);
        navigator.GetLaneMaxSpeed();
        ai.previousWaypointCurve = pointindex;
        ai.nextPathIndex = 0;
        ai.segDistance = 0;
        ai.currenPoint = navigator.lastWaypoints[ai.previousWaypointCurve];
        ai.currentConnector = null;
        ai.lane = 0;
        ai.brakeSpeeds.Clear();
        ai.Enable(true);
    }

    /// <summary>
    /// The container path is used only when a container exists and initializeOnStart is false;
    /// otherwise the base instantiation runs without injection.
    /// </summary>
    public override GameObject InstantiateVehicle(GameObject gameObject)
    {
        var ai = gameObject.GetComponent<SMKTrafficAI>();
        var navigator = gameObject.GetComponent<SMKTrafficNavigator>();
        var physics = gameObject.GetComponent<SMKTrafficSimpleCar>();

        if (_container != null && !initializeOnStart)
        {
            return _container.InstantiatePrefab(gameObject);
        }

        {
            return base.InstantiateVehicle(gameObject);
        }
    }

    /// <summary>
    /// Initializes physics, then navigator, then AI, then every wheel found in children; ObjectUtil
    /// checks let a car lacking one of the first three still initialize the rest.
    /// </summary>
    protected override void InitializeVehicle(ref GameObject car)
    {
        var ai = car.GetComponent<SMKTrafficAI>();
        var navigator = car.GetComponent<SMKTrafficNavigator>();
        var physics = car.GetComponent<SMKTrafficSimpleCar>();
        var wheels = car.GetComponentsInChildren<SMKTrafficSimpleCar_Wheel>();
        var trafficAudioManager = car.GetComponentInChildren<TrafficAudioManager>();

        if (ObjectUtil.IsNotNull(physics)) physics.Initialize();
        if (ObjectUtil.IsNotNull(navigator)) navigator.Initialize();
        if (ObjectUtil.IsNotNull(ai)) ai.Initialize();
        for (int i = 0; i < wheels.Length; i++) wheels[i].Initialize();
    }

    /// <summary>
    /// Finds the car's slot in trafficCars by reference and removes that slot by index.
    /// </summary>
    public void RemoveCar(TSTrafficAI vehicle)
    {
        var index = Array.IndexOf(trafficCars, vehicle);
        RemoveCar(index);
    }

    /// <summary>
    /// After base removal, the slot's car loses its players and its full-stop and forced-respawn
    /// flags, is moved to unusedCarsPosition, and fires OnFarRange if anything subscribed.
    /// </summary>
    protected override void RemoveCar(int carIndex)
    {
        base.RemoveCar(carIndex);
        trafficCars[carIndex].players.Clear();
        trafficCars[carIndex].fullStop = false;
        trafficCars[carIndex].ForcedRespawn = false;
        trafficCarsTransform[carIndex].position = unusedCarsPosition;
        if (trafficCars[carIndex].OnFarRange != null) trafficCars[carIndex].OnFarRange();
    }

    #endregion Public Methods

    #region Private Methods

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Calls RemoveCar for every slot index in trafficCars, including slots already parked.
    /// </summary>
    public void RemoveAllCars()
    {
        for (var i = 0; i < trafficCars.Length; i++)
        {
            RemoveCar(i);
        }
    }

    protected override void AddCarsStart()
    {
        if (initializeOnStart)
        {
            base.AddCarsStart();
        }
        else
        {
            // totalAmountOfCars is raised to at least amount, never lowered.
            if (totalAmountOfCars < amount) totalAmountOfCars = amount;
            // Squared bounds of the band maxDistance ± offset let distances be compared without
            // square roots: maxDistance 100 and offset 10 give 12100 and 8100.
            maxDistanceSQRMax = (maxDistance + offset) * (maxDistance + offset);
            maxDistanceSQRMin = (maxDistance - offset) * (maxDistance - offset);
            trafficVolumes = FindObjectsOfType(typeof(TSTrafficVolume)) as TSTrafficVolume[];
            var list = 0;
            if (weHaveEventTriggers)
                list = eventTriggers.Length;

            var carsWithinRange = 0;
            var fullAI = false;
            GameObject gameObject = null;
            int minusdistance = 0;
            int laneIndex = 0;
            int waypointIndex = 0;
            Bounds size = new Bounds();
            float colliderLenght = 0;
            int maxAttempts = 0;

            // All four arrays hold one slot per supplied vehicle, with index i matching
            // _vehiclestoSpawn[i] whether or not that car gets placed.
            trafficCars = new TSTrafficAI[_vehiclestoSpawn.Count];

            trafficCarsTransform = new Transform[_vehiclestoSpawn.Count];
            trafficCarsFarIndexes = new bool[_vehiclestoSpawn.Count];
            trafficCarsPositions = new Vector3[_vehiclestoSpawn.Count];
            for (var i = 0; i < _vehiclestoSpawn.Count; i++)
            {
                gameObject = _vehiclestoSpawn[i];
                // The object is active only while its components initialize and its bounds are
                // measured, then stays inactive until placed.
                gameObject.SetActive(true);

                InitializeVehicle(ref gameObject);
                size = CarSize(gameObject);

                gameObject.SetActive(false);

                // Integer Random.Range excludes its maximum, so lane indices run from 0 to
                // Length-2 and waypoint indices from 0 to point count-2.
                laneIndex = UnityEngine.Random.Range(0, manager.lanes.Length - 1);
                // The car's length plus a 3-unit margin is used both for the lane-end check and
                // for the span that must be reserved.
                colliderLenght = size.size.z + 3;
                waypointIndex = UnityEngine.Random.Range(0, manager.lanes[laneIndex].points.Length - 1);

                // Rerolls lane and waypoint until the start index is below the point count minus
                // colliderLenght; colliderLenght 7.5 on a 20-point lane needs index 12 or less.
                while (waypointIndex >= manager.lanes[laneIndex].points.Length - colliderLenght)
                {
                    laneIndex = UnityEngine.Random.Range(0, manager.lanes.Length - 1);
                    waypointIndex = UnityEngine.Random.Range(0, manager.lanes[laneIndex].points.Length - 1);
                }
                
                var ai = gameObject.GetComponent<SMKTrafficAI>();
                var navigator = gameObject.GetComponent<SMKTrafficNavigator>();
                var physics = gameObject.GetComponent<SMKTrafficSimpleCar>();

                navigator.lanes = manager.lanes;

                // Seed distance is the previous point's distanceToNextPoint minus the current
                // one's, and 0 at the first point.
                float distancetoNxt = waypointIndex > 0
                    ? manager.lanes[laneIndex].points[waypointIndex - 1].distanceToNextPoint -
                      manager.lanes[laneIndex].points[waypointIndex].distanceToNextPoint
                    : 0;

                // The spawn point, with the global offset applied, must lie at least
                // initialNotSpawningRadius from myPosition.
                bool valid = (myPosition - manager.lanes[laneIndex].points[waypointIndex].point + globalPointOffset)
                    .magnitude >= initialNotSpawningRadius;

                if (i >= amount) valid = false;
                // CheckTrafficVolume also sets currentVolume, which is -1 when no volume applies
                // and is read again when the car is placed.
                if (!CheckTrafficVolume(out currentVolume,
                    manager.lanes[laneIndex].points[waypointIndex].point + globalPointOffset)) valid = false;
                // The lane's vehicleType acts as a bitmask; the bit for the car's type must be
                // set, e.g. type 2 needs bit value 4.
                if ((((int)manager.lanes[laneIndex].vehicleType & (1 << (int)ai.myVehicleType)) <= 0)) valid = false;

                // Sums segment lengths from waypointIndex until they cover 1.5 × colliderLenght,
                // with minWaypoints counting the points used. With colliderLenght 7.5 the
                // threshold is 11.25, so 4-unit segments from seed 0 need 3 points (12). Placement
                // fails if the span runs past the lane's last point or occupation already exceeds
                // trafficDensity as a percentage (0.3 → 30).
                var minWaypoints = 0;
                while (distancetoNxt < colliderLenght + colliderLenght / 2)
                {
                    distancetoNxt += manager.lanes[laneIndex].points[waypointIndex + minWaypoints].distanceToNextPoint;
                    minWaypoints++;
                    if (waypointIndex + minWaypoints > manager.lanes[laneIndex].points.Length - 1 ||
                        (manager.lanes[laneIndex].totalOcupation > Mathf.Round(
                        (manager.lanes[laneIndex].trafficDensity * 100))))
                    {
                        valid = false;
                        break;
                    }
                }

                for (var j = 0; j < minWaypoints; j++)
                {
                    if (valid &&
                        manager.lanes[laneIndex].points[waypointIndex + j].reservationID !=
                        0) //Checa que estos waypoints no esten reservados por otro carro
                        valid = false;
                }


                // AddTrafficCar takes its argument by ref, so the AI is passed through a
                // TSTrafficAI variable.
                TSTrafficAI carpointer = ai;
                if (valid)
                {
                    if (currentVolume != -1) trafficVolumes[currentVolume].carsOnThisSection.Add(ai);

                    // Each point in the span gets the navigator's instance ID, the nonzero value
                    // the check above tests, plus the owning AI. Each lane/point pair is also
                    // queued on the navigator with connector -1.
                    for (var j = 0; j < minWaypoints; j++)
                    {
                        manager.lanes[laneIndex].points[waypointIndex + j].reservationID =
                            navigator.GetInstanceID();
                        manager.lanes[laneIndex].points[waypointIndex + j].carwhoReserved =
                            ai;
                        TSNavigation.TSReservedPoints temp = new TSNavigation.TSReservedPoints();
                        temp.point = waypointIndex + j;
                        temp.lane = laneIndex;
                        temp.connector = -1;
                        navigator.reservedPoints.Enqueue(temp);
                    }

                    // The car sits at the middle point of the reserved span, facing the next
                    // point, raised by respawnAltitude; a span of 3 from index 10 places it at
                    // point 11 facing point 12.
                    var rotation =
                        Quaternion.LookRotation(manager.lanes[laneIndex].points[waypointIndex + minWaypoints / 2 + 1]
                                                    .point + globalPointOffset - (manager.lanes[laneIndex].points[waypointIndex + minWaypoints / 2]
                                                .point + globalPointOffset));
                    var tempPosition = manager.lanes[laneIndex].points[waypointIndex + minWaypoints / 2].point +
                                       globalPointOffset + Vector3.up * respawnAltitude;

                    gameObject.transform.position = tempPosition;
                    gameObject.transform.rotation = rotation;

                    AddTrafficCar(ref carpointer);

                    trafficCarsPositions[i] = ai.transform.position;
                    navigator.lanes = manager.lanes;
                    navigator.wasTravelingOnConnector = false;
                    navigator.travelingOnConector = false;
                    navigator.lastLane = navigator.currentLane;
                    navigator.RelativeWaypointPosition = Vector3.zero;
                    navigator.RelativeWaypointPositionOnCar = Vector3.zero;
                    navigator.relativeWPosMagnitude = 0f;
                    navigator.selectedConnector = 0;
                    navigator.lastSelectedConnector = null;
                    navigator.starting = true;
                    // The navigator's target is the last reserved point, while its on-car and
                    // steering references start at the first.
                    navigator.currentWaypoint = waypointIndex + minWaypoints - 1;
                    navigator.currentLane = laneIndex;
                    navigator.currentWaypointOnCar = waypointIndex;
                    navigator.previousWaypointSteer = waypointIndex;
                    navigator.waypoints = manager.lanes[laneIndex].points;
                    navigator.lastWaypoints = navigator.waypoints;
                    navigator.lastLaneIndex = laneIndex;
                    navigator.lastConnectorIndex = -1;
                    navigator.currentMaxSpeed =
                        Mathf.Min(manager.lanes[laneIndex].maxSpeed,
                            carpointer.MaxCarSpeed);

                    ai.nextPathIndex = 0;
                    ai.segDistance = 0;
                    ai.currentConnector = null;
                    ai.lane = 0;
                    ai.brakeSpeeds.Clear();
                    ai.carDepth = size.size.z;
                    ai.carWidth = size.size.x;
                    ai.carHeight = size.size.y;
                    // previousWaypointCurve is the point just after the span, and currenPoint is
                    // read from lastWaypoints set above.
                    ai.previousWaypointCurve = waypointIndex + minWaypoints;
                    ai.currenPoint = navigator.lastWaypoints[ai.previousWaypointCurve];

                    navigator.AddNextTrackToPath();
                    fullAI = false;
                    ai.Enable(true);
                    ai.fullStop = false;
                    navigator.GetLaneMaxSpeed();
                    // The occupation length is computed before being added to the lane as a
                    // rounded percentage, the same figure compared with trafficDensity when later
                    // cars are tested.
                    navigator.SetCarOccupationLength();
                    navigator.lanes[navigator.currentLane].totalOcupation +=
                        Mathf.Round((navigator.CarOcupationLenght /
                                     navigator.lanes[navigator.currentLane].totalDistance) * 100);
                    navigator.AddOcupiedLane(navigator.currentLane);

                    trafficCarsFarIndexes[i] = false;
                    AssignCarToEvenTrigger(ai, carsWithinRange);
                }
                else
                {
                    // Unplaced cars are still registered so their slot exists and they carry size
                    // and occupation data, but they are disabled, parked at unusedCarsPosition,
                    // flagged far and counted in _totalFarCars.
                    navigator.lanes = manager.lanes;

                    AddTrafficCar(ref carpointer);
                    trafficCarsPositions[i] = ai.transform.position;

                    ai.carDepth = size.size.z;
                    ai.carWidth = size.size.x;
                    ai.carHeight = size.size.y;
                    navigator.SetCarOccupationLength();
                    ai.Enable(false);
                    ai.transform.position = unusedCarsPosition;
                    trafficCarsFarIndexes[i] = true;
                    ++_totalFarCars;
                    fullAI = false;
                }

                // Counts every processed vehicle, placed or not, and is handed to
                // AssignCarToEvenTrigger as the running index.
                ++carsWithinRange;
            }

            Initialize();
        }
    }

    /// <summary>
    /// initializeOnStart is cleared before base.Awake so the custom instantiation and start
    /// branches are the ones taken.
    /// </summary>
    protected override void Awake()
    {
        initializeOnStart = false;

        base.Awake();
    }
    #endregion Private Methods

    #region Subclases
    /// <summary>
    /// Pairs a vehicle id with a percentage share limited to 0–100 in the inspector.
    /// </summary>
    [Serializable]
    public class AIVehicleProportion
    {
        public VehicleFactory.TrafficVehicleInfo.Id Id;
        [Range(0, 100), Tooltip("La suma de las proporciones no debe superar 100")]
        public int Proportion;
    }
    #endregion Sunclases
}
