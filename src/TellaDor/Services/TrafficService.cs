/*
 * Runs road traffic for a driving scene and keeps traffic lights in step across networked
 * instances. InitializeInScene takes the spawner and lane network from the scenery data. Outside
 * replay mode it attaches colliders and a lane-tracking player finder to the user vehicle, then
 * pairs logic lights with graphic lights. In simulation mode it asks the factory for a
 * proportion-based set of vehicles; the last arriving vehicle initializes the spawner and marks
 * the service ready. Player-finder lane events become lane info, light and stop events, and the
 * on-demand spawners walk lane points ahead of or behind the user. Several spawners store their
 * target in shared fields that a later factory callback reads, so each request must precede its
 * callback.
 */
using Perception;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Networking;
using VehicleBehavior;
using VehicleFactory;
using Zenject;
using TellaDor.Services.Network.Messages;

namespace TellaDor.Services
{
    /// <summary>
    /// Services to control the spawning and destroy of cars.
    /// </summary>
    public partial class TrafficService : MonoService, ITrafficService, ISceneService, IService
    {
        /// <summary>
        /// Tag passed to logger.Log so the count of destroyed vehicles in FinalizeInScene can be
        /// filtered by source.
        /// </summary>
        private static readonly string logTag = "TrafficService";
#pragma warning disable 649
        /// <summary>
        /// Network service used for the traffic-light handlers, for the TRAFFICLIGHT_REQUEST and
        /// TRAFFICLIGHT_INFO sends, and for the error replies sent by SendError.
        /// </summary>
        [Inject]
        private INetworkMessageService netService;
        /// <summary>
        /// Handle returned when the client TRAFFICLIGHT_INFO handler is registered; NetDispose
        /// needs it to unregister that handler.
        /// </summary>
        private NetworkMessageID trafficLightMessage;
        /// <summary>
        /// Server-side list of connections that sent TRAFFICLIGHT_REQUEST; BroadcastTrafficLight
        /// forwards light states only to these, and only while they are still among the server's
        /// connections.
        /// </summary>
        private List<UnityEngine.Networking.NetworkConnection> connections = new List<UnityEngine.Networking.NetworkConnection>();


        /// <summary>
        /// Traffic spawner manager
        /// </summary>
        private SMKTrafficSpawner _trafficSpawner;
        /// <summary>
        /// Assigned from the scenery data in InitializeInScene; it stays null until then.
        /// </summary>
        public SMKTrafficSpawner TrafficSpawner { get { return _trafficSpawner; } }

        /// <summary>
        /// Traffic player finder
        /// </summary>
        private SMKTrafficPlayerFinder _playerFinder;
        /// <summary>
        /// Created in SetVehicleComponents, so it stays null in replay mode unless a caller assigns
        /// it. Every lane walk starts from its laneFound and pointFound.
        /// </summary>
        public SMKTrafficPlayerFinder PlayerFinder { get { return _playerFinder; } set { _playerFinder = value; } }

        /// <summary>
        /// Player reserve points
        /// </summary>
        private SMKPlayerReservePoints _playerReservePoints;

        /// <summary>
        /// Vehicle service injection
        /// </summary>
        [Inject]
        private VehicleDynamics.IVehicleService _vehicleService;

        /// <summary>
        /// Global scenery service
        /// </summary>
        [Inject]
        private IGlobalSceneryService _globalSceneryService;

        /// <summary>
        /// Scenery service
        /// </summary>
        [Inject]
        private TellaDor.Services.SceneryService.ISceneryService _sceneryService;

        /// <summary>
        /// Vehicle factory service
        /// </summary>
        [Inject]
        private ITrafficVehicleFactoryService _trafficVehicleFactoryService;
        /// <summary>
        /// Exposes the injected factory that the runtime pool uses to create vehicles when no
        /// inactive pooled one exists.
        /// </summary>
        public ITrafficVehicleFactoryService FactoryService
        {
            get { return _trafficVehicleFactoryService; }
            set { _trafficVehicleFactoryService = value; }
        }

        /// <summary>
        /// Intensity of the traffic, between 0 and 1
        /// </summary>
        private float _trafficIntensity;
        /// <summary>
        /// The setter stores the value in the field first and then runs SetTrafficIntensity with
        /// it, so the getter returns the new value even when that method is locked and only sends
        /// an error.
        /// </summary>
        public float TrafficIntensity
        {
            get { return _trafficIntensity; }
            set { SetTrafficIntensity(_trafficIntensity = value); }
        }

        /// <summary>
        /// Dependency Injection Container
        /// </summary>
        [Inject]
        private DiContainer _container;

        /// <summary>
        /// Encapsule collider factory
        /// </summary>
        [Inject]
        private ColliderFactory _encapsuleColliderFactory;

        /// <summary>
        /// Player finder factory
        /// </summary>
        [Inject]
        private PlayerFinderFactory _playerFinderFactory;

        /// <summary>
        /// Object factory service
        /// </summary>
        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;

        /// <summary>
        /// Context service
        /// </summary>
        [Inject]
        private IContextService _contextService;

        /// <summary>
        /// Simulator modes
        /// </summary>
        [Inject]
        private TellaDor.SimulatorModes.ISimulatorModes simMode;

        [Inject]
        private IInputService _inputService;

        /// <summary>
        /// Configuration whose OriginalSimParametersDB holds the SCENARIO entries; the entry's
        /// HasTraffic value decides whether any traffic amount is applied.
        /// </summary>
        [Inject]
        private TellaDor.Configuration.IConfiguration _configuration;

        /// <summary>
        /// List of spawned vehicles
        /// </summary>
        private List<GameObject> _trafficVehicles = new List<GameObject>();

        /// <summary>
        /// Coroutine service
        /// </summary>
        [Inject]
        private ICoroutineService coroutineService;

        /// <summary>
        /// Deformable surface traffic
        /// </summary>
        private DeformableSurfaceTraffic _deformableSurfaceTraffic;

        /// <summary>
        /// Number of vehicles to spawn
        /// </summary>
        private int _totalcars = 0;

        /// <summary>
        /// Gameobject container of traffic cars
        /// </summary>
        private GameObject _carsContainer;

        /// <summary>
        /// Gameobject container of spawned entities
        /// </summary>
        private GameObject _spawnedEntitiesContainer;

        /// <summary>
        /// Max quantity of vehicles for type
        /// </summary>
        private Dictionary<VehicleFactory.TrafficVehicleInfo.Id, int> _maxVehiclePerType;

        /// <summary>
        /// Service ready event
        /// </summary>
        public override event ServiceReady OnServiceReady;

        /// <summary>
        /// Service initialization failed event
        /// </summary>
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Vehicle type event
        /// </summary>
        public event Action OnSpawnBrokenCar;
        /// <summary>
        /// Raised by SpawnVehicleByDistance right after the factory request, so listeners hear of
        /// it before the vehicle has loaded or been placed.
        /// </summary>
        public event Action<TVehicleType> OnVehicledSpawned;

        /// <summary>
        /// Event fired when traffic intensity changes
        /// </summary>
        public event Action<float> OnTrafficIntensityChanged;

        /// <summary>
        /// Event fired when traffic has been cleared
        /// </summary>
        public event Action OnTrafficCleared;

        /// <summary>
        /// Event fired when crossing entity is cleared
        /// </summary>
        public event Action OnCrossingEntityCleared;

        /// <summary>
        /// Event fired when crossing entity has been spawned
        /// </summary>
        public event Action<TCrossingEntityType> OnCrossingEntitySpawned;

        /// <summary>
        /// Event fired when an Accident Car has Spawned
        /// </summary>
        public event Action OnSpawnAccident;

        /// <summary>
        /// Logic traffic lights of the scene
        /// </summary>
        private LogicTrafficLight[] _TrafficLightList;

        public event Action<TSLaneInfo> OnUserLaneChange;

        public event Action<TSLaneInfo, int> OnUserStopSpot;

        public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter;

        public event Action<TSTrafficLight, int> OnUserTrafficLightEnter;

        public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;

        public event Action<TSLaneInfo, int> OnReservedNodeStep;

        public event Action<TSLaneInfo, int> OnUserYieldSpot;

        public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;

        /// <summary>
        /// Raised from OnPointChanged when the user enters a point reserved by another car through
        /// a connector of higher priority than the one they came from.
        /// </summary>
        public event Action<TSPoints> PlacedInPriorityNode;

        /// <summary>
        /// Forwarded from the player reserve points when they find a stop connector ahead.
        /// </summary>
        public event Action<TSPoints> StopWatched;

        /// <summary>
        /// StopCrossed and StopFinished are raised from OnPointChanged on the second point and on
        /// the last point of a connector flagged userForcedStop.
        /// </summary>
        public event Action<TSPoints> StopCrossed;

        public event Action<TSPoints> StopFinished;

        /// <summary>
        /// Forwarded from the player reserve points when they find a traffic light ahead.
        /// </summary>
        public event Action<TSTrafficLight> TrafficLightWatched;

        /// <summary>
        /// TrafficLightCrossed and TrafficLightFinished are raised from OnPointChanged for
        /// connectors reserved by a traffic light, split by whether the user is in the first or
        /// second half of the connector's points.
        /// </summary>
        public event Action<TSTrafficLight> TrafficLightCrossed;

        public event Action<TSTrafficLight> TrafficLightFinished;

        /// <summary>
        /// Raised for every point change through the overridable OnNewNodeReached.
        /// </summary>
        public event Action<LaneInfo> NewNodeReached;

        /// <summary>
        /// Raised only when the player finder forces a lane update, and only if someone listens.
        /// </summary>
        public event Action<LaneInfo> UpdatedLaneInfo;

        /// <summary>
        /// Vehicle behind
        /// </summary>
        public event Action<VehicleAroundEventsArg> VehicleBehind;

        /// <summary>
        /// Event fired when a vehicle for overtaking has been spawned
        /// </summary>
        public event Action OnVehicleOvertakingSpawned;

        /// <summary>
        /// Point and lane indexes found by the lane searches and read later by the emergency, slow
        /// and overtaking spawn callbacks. A second request made before the first callback runs
        /// overwrites them.
        /// </summary>
        private int? _pointindex;
        private int? _laneindex;

        /// <summary>
        /// Last vehicle created
        /// </summary>
        private VehicleDynamics.IVehicle _lastVehicleQuery;

        /// <summary>
        /// Last lane info
        /// </summary>
        private LaneInfo _currentLaneInfo = new LaneInfo();

        /// <summary>
        /// Offset distance margin for spawn
        /// </summary>
        private float _spawnDistanceMargin = 36f;

        /// <summary>
        /// Locked intensity
        /// </summary>
        private bool _trafficIntensityLocked;
        /// <summary>
        /// While true, SetTrafficIntensity changes nothing and sends NetError.TRAFFIC instead.
        /// </summary>
        public bool TrafficIntensityLocked { get => _trafficIntensityLocked; set => _trafficIntensityLocked = value; }

        /// <summary>
        /// Traffic setting loaded from the scenery data
        /// </summary>
        private TrafficSetting _trafficSetting;

        /// <summary>
        /// Level crossings found in the scene at init. SpawnTrainInLevelCrossing sends one factory
        /// request per entry, and OnTrainSpawn places each train on a crossing lane not yet used.
        /// </summary>
        private LevelCrossingDescriptor[] _levelCrossings;

        /// <summary>
        /// trains holds the spawned trains, lanesWithTrains the crossing lanes already used,
        /// lockTrain blocks new train requests while trains run, and trainEndLane is the first
        /// train, whose dead-end event ends the run.
        /// </summary>
        private List<GameObject> trains;
        private List<int> lanesWithTrains;
        private bool lockTrain;
        private SMKTrafficAI trainEndLane;

        /// <summary>
        /// Traffic network manager
        /// </summary>
        private TSMainManager _trafficNetworkManager;

        /// <summary>
        /// Dictionary of runtime vehicle pools
        /// </summary>
        private Dictionary<VehicleFactory.TrafficVehicleInfo.Id, List<TSTrafficAI>> runtimePool = new Dictionary<VehicleFactory.TrafficVehicleInfo.Id, List<TSTrafficAI>>();
        
        /// <summary>
        /// Zenject calls this after field injection, so the vehicle service is already set.
        /// OnCompletedSpawn is detached in OnDestroy.
        /// </summary>
        [Inject]
        private void Inject()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        }
        // ----- INITIALIZE ----

        /// <summary>
        /// Initialize the traffic in the scene
        /// </summary>
        /// <param name="exerciseConfiguration">Exercise configuration</param>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // The traffic setting supplies the vehicle ids and proportions that CalculateTotalCars
            // turns into per-type counts.
            _trafficSetting = _sceneryService.GetScenerySetting<TrafficSetting>();
            _trafficSpawner = _globalSceneryService.SceneryData.trafficSpawner;
            // Cars the spawner does not use are parked at the scenery's unused-assets position,
            // the same spot ReleaseTrafficEntity uses for pooled vehicles.
            _trafficSpawner.unusedCarsPosition = _globalSceneryService.SceneryData.unusedAssetsPosition;
            _trafficSpawner.Container = _container;
            // All lane walks and lane lookups below index into this manager's lanes array.
            _trafficNetworkManager = _trafficSpawner.manager;

            // Replay mode skips attaching colliders, the player finder and the FindVehicleBehind
            // coroutine, which is why OnCompletedVehicleSpawned checks the finder for null.
            if (!simMode.IsReplayMode())
                SetVehicleComponents();

            // Must run before NetInitialize, because SyncLights and InitClientSide both iterate
            // _TrafficLightList.
            InitializeTrafficLights();
            // Parent for accidents, broken cars, crossing entities and on-demand vehicles;
            // ClearCrossingEntities walks its children.
            _spawnedEntitiesContainer = new GameObject("SpawnedEntitiesContainer");

            // With traffic, readiness comes later from OnVehicleCreated once every requested
            // vehicle has arrived. Otherwise the spawner starts at once with the empty list and
            // the service is ready right away.
            if (IsProductWithTraffic() && _trafficSpawner.Amount != 0)
            {
                CreateTrafficVehicles();
                // Applies the TRAFFIC_INTENSITY exercise parameter. This sets the spawner amount
                // while the vehicles created above may still be loading.
                SetTrafficIntensity();
            }
            else
                InitSpawner();

            _levelCrossings = GameObject.FindObjectsOfType<LevelCrossingDescriptor>();
            trains = new List<GameObject>();
            lanesWithTrains = new List<int>();
            // Registers the traffic-light handlers last, after the light list and the ready path
            // are set up.
            NetInitialize();
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// Release the traffic of the scene
        /// </summary>
        public void FinalizeInScene()
        {
            // Stops this behaviour's coroutines (SyncLights, FindVehicleBehind) and the client
            // handler before the vehicles and lists they read are released.
            NetDispose();

            // Keys are copied with ToArray because assigning through the indexer while enumerating
            // the live key collection changes the dictionary's version and the enumerator throws
            // InvalidOperationException.
            foreach (TrafficVehicleInfo.Id id in runtimePool.Keys.ToArray())
            {
                runtimePool[id].Clear();
                runtimePool[id] = null;
            }
            runtimePool.Clear();
            runtimePool = null;

            // Unity objects that are already destroyed compare equal to null, so only live
            // vehicles are destroyed and counted. For example, 20 entries with 2 already gone log
            // "Destroyed [18] of [20]".
            int destroyed = 0;
            int total = _trafficVehicles.Count;
            for (int i = 0; i < total; i++)
            {
                if (_trafficVehicles[i] != null)
                {
                    Destroy(_trafficVehicles[i]);
                    destroyed++;
                }
            }
            logger.Log(logTag, string.Format("Destroyed [{0}] of [{1}]", destroyed, total));

            if (ObjectUtil.IsNotNull(_trafficVehicles))
                _trafficVehicles.Clear();
            _trafficVehicles = null;
            _TrafficLightList = null;
            if (ObjectUtil.IsNotNull(_maxVehiclePerType))
                _maxVehiclePerType.Clear();
            _maxVehiclePerType = null;
        }
      
        private void NetInitialize()
        {
            NetTrafficLightsInit();
        }

        /// <summary>
        /// StopAllCoroutines stops every coroutine started on this MonoBehaviour, not only
        /// SyncLights.
        /// </summary>
        public void NetDispose()
        {
            StopAllCoroutines();
            netService.UnRegisterClientMessageHandler(trafficLightMessage);
        }

        /// <summary>
        /// Used by the intensity setter and by every spawn request that cannot find a valid
        /// position, so the caller is told the request failed.
        /// </summary>
        private void SendError(NetError netError)
        {
            netService.ClientSendErrorMessage(netError);
        }

        /// <summary>
        /// Instances without traffic switch their local light logic off and ask the server for
        /// updates. The server records the request in AddToRequest and then relays the states that
        /// the simulation instance sends.
        /// </summary>
        private void InitClientSide()
        {
            foreach (LogicTrafficLight tf in _TrafficLightList)
                tf.DisableTrafficLight();
            netService.ClientSendMessageToServer(NetMessageType.TRAFFICLIGHT_REQUEST);
        }

        /// <summary>
        /// The same handlers are registered on every instance. The client handler applies incoming
        /// states, the server REQUEST handler records the requester, and the server INFO handler
        /// rebroadcasts. Only the traffic-producing instance runs SyncLights; the others call
        /// InitClientSide.
        /// </summary>
        private void NetTrafficLightsInit()
        {
            trafficLightMessage = netService.RegisterClientMessageHandler<TellaDor.Services.Network.Messages.TrafficLightNetMessage>(NetMessageType.TRAFFICLIGHT_INFO, SetTrafficLight);
            netService.RegisterServerMessageHandler(NetMessageType.TRAFFICLIGHT_REQUEST, AddToRequest);
            netService.RegisterServerMessageHandler(NetMessageType.TRAFFICLIGHT_INFO, BroadcastTrafficLight);
            if (IsProductWithTraffic())
                StartCoroutine(SyncLights());
            else InitClientSide();
        }

        /// <summary>
        /// Every 0.1 s, once the service is ready, sends each light's state to the server. Sending
        /// is spread over frames by yielding after every amountTrafficLightsToCountdown lights. For
        /// example, 23 lights give Convert.ToInt32(4.6) = 5, so it yields after the 5th, 10th, 15th
        /// and 20th sent light.
        /// </summary>
        IEnumerator SyncLights()
        {
            WaitForSeconds syncWait = new WaitForSeconds(0.1f);
            int amountTrafficLightsToCountdown = Convert.ToInt32(_TrafficLightList.Length * 0.2f);
            // One message object is reused; its fields are overwritten before each send.
            TellaDor.Services.Network.Messages.TrafficLightNetMessage lightInfo = new TellaDor.Services.Network.Messages.TrafficLightNetMessage();

            while (true)
            {
                if (IsServiceReady)
                {
                    for (int i = 0, j = 0; i < _TrafficLightList.Length; i++)
                    {
                        // Lights without a green light object are skipped and do not count toward
                        // j.
                        if (!ObjectUtil.IsNull(_TrafficLightList[i].greenLight))
                        {
                            lightInfo.trafficLightId = _TrafficLightList[i]._id;
                            lightInfo.lightOn = _TrafficLightList[i].LightOn();
                            // The countdown timer and the barrier's local X rotation are truncated
                            // to whole numbers for the message.
                            lightInfo.timer = (int)_TrafficLightList[i].currentTime;
                            lightInfo.rotX = (int)_TrafficLightList[i].barrier.transform.localRotation.eulerAngles.x;
                            netService.ClientSendMessageToServer(NetMessageType.TRAFFICLIGHT_INFO, lightInfo);
                            j++;
                            if (MathUtils.IsMultipleOf(j, amountTrafficLightsToCountdown))
                            {
                                // Resumes on the next frame and continues the same for loop, so
                                // one pass over a large list spans several frames.
                                yield return null;
                            }
                        }
                    }
                }
                yield return syncWait;
            }
        }
        /// <summary>
        /// Each request appends the sender's connection; BroadcastTrafficLight filters this list
        /// against the live server connections.
        /// </summary>
        void AddToRequest(UnityEngine.Networking.NetworkMessage netmsg)
        {
            connections.Add(netmsg.conn);
        }
        /// <summary>
        /// Relays one light state from the sender to the recorded connections. Intersect keeps only
        /// those still in NetworkServer.connections and yields each connection once. Entries whose
        /// isConnected is false are skipped.
        /// </summary>
        void BroadcastTrafficLight(UnityEngine.Networking.NetworkMessage netmsg)
        {
            TellaDor.Services.Network.Messages.TrafficLightNetMessage lightInfo = netmsg.ReadMessage<TellaDor.Services.Network.Messages.TrafficLightNetMessage>();
            var newConnection = connections.Intersect(UnityEngine.Networking.NetworkServer.connections);
            for (int i = 0; i < newConnection.Count(); i++)
            {
                if (!newConnection.ElementAt(i).isConnected) continue;
                netService.ServerSendMessageToClient(newConnection.ElementAt(i), NetMessageType.TRAFFICLIGHT_INFO, lightInfo);
            }
            newConnection = null;
        }
        /// <summary>
        /// Client side: the incoming state is cast to the light message and applied by light id.
        /// </summary>
        void SetTrafficLight(TellaDor.Services.Network.Messages.BaseNetMessage netmsg)
        {
            TellaDor.Services.Network.Messages.TrafficLightNetMessage lightInfo = netmsg as TellaDor.Services.Network.Messages.TrafficLightNetMessage;
            ApplyLight(lightInfo.trafficLightId, lightInfo.lightOn, lightInfo.timer, lightInfo.rotX);
        }
        private void ApplyLight(int trafficLightId, TSTrafficLight.LightType lightOn, int timer, int rotX)
        {
            // Lights are matched by _id, so sender and receiver must hold lights with the same
            // ids. The state, timer and barrier rotation are applied as received.
            _TrafficLightList.FirstOrDefault(tl => tl._id == trafficLightId).SetTrafficLightOn(lightOn, timer, rotX);
        }

        /// <summary>
        /// Called when the Lane is informed forced by TSServices
        /// </summary>
        /// <param name="obj"></param>
        private void OnLaneInfoForcedUpdating(LaneChangedEventArgs obj)
        {
            // The shared _currentLaneInfo is refilled only when UpdatedLaneInfo has listeners. A
            // Connector of -1 means the user is on the lane itself, so Connector is set to null.
            if (UpdatedLaneInfo != null)
            {
                _currentLaneInfo.Id = obj.Lane;
                _currentLaneInfo.Lane = _trafficNetworkManager.lanes[obj.Lane];
                _currentLaneInfo.LaneDirection = obj.LaneDirection;
                _currentLaneInfo.AllowedVehicleTypes = GetVehicleTypesFromLaneInfo(_currentLaneInfo.Lane);
                _currentLaneInfo.Connector = obj.Connector != -1 ? _trafficNetworkManager.lanes[obj.Lane].connectors[obj.Connector] : null;
                UpdatedLaneInfo(_currentLaneInfo);
            }
        }

        private void OnYieldConnectorFound(object sender, YieldConnectorEventArgs yieldConnectorEventArgs)
        {
        }

        /// <summary>
        /// Forwards the light found by the player reserve points to TrafficLightWatched listeners.
        /// </summary>
        private void OnTrafficLightFound(object sender, TrafficLightEventArgs trafficLightEventArgs)
        {
            if (TrafficLightWatched != null)
            {
                TrafficLightWatched(trafficLightEventArgs.TrafficLight);
            }
        }

        /// <summary>
        /// Forwards the stop point found by the player reserve points to StopWatched listeners.
        /// </summary>
        private void OnStopConnectorFound(object sender, StopConnectorEventArgs stopConnectorEventArgs)
        {
            if (StopWatched != null)
            {
                StopWatched( stopConnectorEventArgs.Point);
            }
        }
        /// <summary>
        /// Handles each point the player finder reports. A Connector of -1 means the point index
        /// belongs to the lane's own points; otherwise it belongs to that connector's points. The
        /// shared _currentLaneInfo is refilled and passed on, so listeners hold a reference that
        /// later point changes overwrite.
        /// </summary>
        private void OnPointChanged(object sender, LaneChangedEventArgs laneChangedEventArgs)
        {
            TSPoints currentPoint = laneChangedEventArgs.Connector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point] : _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].points[laneChangedEventArgs.Point];
            // The previous connector is looked up under PreviousLane, because it belongs to the
            // lane the user came from.
            TSLaneConnector previousConnector = laneChangedEventArgs.PreviousConnector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.PreviousLane].connectors[laneChangedEventArgs.PreviousConnector] : null;
            _currentLaneInfo.Id = laneChangedEventArgs.Lane;
            _currentLaneInfo.Lane = _trafficNetworkManager.lanes[laneChangedEventArgs.Lane];
            _currentLaneInfo.LaneDirection = laneChangedEventArgs.LaneDirection;
            _currentLaneInfo.AllowedVehicleTypes = GetVehicleTypesFromLaneInfo(_currentLaneInfo.Lane);
            _currentLaneInfo.Connector = laneChangedEventArgs.Connector != -1 ? _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector] : null;

            OnNewNodeReached(_currentLaneInfo);

            // Get Priority
            if (currentPoint.reservationID != 0 && currentPoint.reservationID != _playerReservePoints.Id)
            {
                if (currentPoint.carwhoReserved != null)
                {
                    // si la conexión es más prioritaria
                    if (previousConnector != null && _currentLaneInfo.Connector!=null)
                    {
                        // The event needs both the previous and current connectors to be known and
                        // the current one to have the strictly higher priority value.
                        if (PlacedInPriorityNode != null && _currentLaneInfo.Connector.priority > previousConnector.priority)
                        {
                            PlacedInPriorityNode(currentPoint);
                        }
                    }
                    // Set whenever another car holds this point, whether or not the priority event
                    // was raised.
                    _playerReservePoints.AllowedReserveAfterPriority = true;
                }
            }

            // Traffic light and stops
            if (laneChangedEventArgs.Connector != -1 )
            {
                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].connectorReservedByTrafficLight)
                {
                    // A connector with 10 points raises TrafficLightCrossed on points 0 to 4
                    // (below 5) and TrafficLightFinished on points 5 to 9. Both pass the light of
                    // the lane that owns the connector.
                    if (laneChangedEventArgs.Point < _trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points.Length * 0.5)
                    {
                        if (TrafficLightCrossed != null)
                            TrafficLightCrossed(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight);
                    }
                    else
                    {
                        if (TrafficLightFinished != null)
                            TrafficLightFinished(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].trafficLight);
                    }
                }
                if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].userForcedStop)
                {
                    // For a forced stop, point 1 counts as crossing and the last point as
                    // finishing. On an 8-point connector these are points 1 and 7; other points
                    // raise nothing.
                    if (laneChangedEventArgs.Point == 1)
                    {
                        if (StopCrossed != null)
                            StopCrossed(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point]);
                    }
                    else if (_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points.Length-1 == laneChangedEventArgs.Point)
                    {
                        if (StopFinished != null)
                            StopFinished(_trafficNetworkManager.lanes[laneChangedEventArgs.Lane].connectors[laneChangedEventArgs.Connector].points[laneChangedEventArgs.Point]);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the vehicle has spawned
        /// </summary>
        private void OnCompletedVehicleSpawned()
        {
            // The finder is null in replay mode, where SetVehicleComponents never ran.
            if (_playerFinder == null)
            {
                return;
            }
            // The finder is re-initialized with the lane network and told the user vehicle
            // respawned, so it searches for its lane again.
            _playerFinder.Initialize(_trafficNetworkManager);
            _playerFinder.VehicleRespawn();
        }

        /// <summary>
        /// Fired when the vehicle is ready and initialized
        /// </summary>
        private void OnVehicleReady()
        {
            // Keeps the dynamics of the last vehicle reported ready; CalculateVehicleLength
            // measures from the main vehicle to this one, so it needs this event to have fired.
            _lastVehicleQuery = _vehicleService.LastVehicle.Dynamics;
        }

        /// <summary>
        /// Called when vehicle has been loaded
        /// </summary>
        /// <param name="vehicle">Vehicle loaded</param>
        private void OnVehicleCreated(GameObject vehicle)
        {
            // Traffic vehicles stay inactive until the spawner activates them, and are grouped
            // under the cars container that OnDestroy destroys.
            vehicle.SetActive(false);
            vehicle.transform.parent = _carsContainer.transform;
            _trafficVehicles.Add(vehicle);
                
            TrafficParticleEmmiter particles = vehicle.GetComponentInChildren<TrafficParticleEmmiter>();
            if (particles != null) particles.Initialize();

            // Readiness depends on the count reaching exactly _totalcars, so InitSpawner runs
            // once, on the arrival of the last requested vehicle.
            if (_totalcars == _trafficVehicles.Count)
            {
                InitSpawner();
            }
        }
        /// <summary>
        /// Called when a net object has been spawned
        /// </summary>
        /// <param name="gameObject">Object spawned</param>
        private void OnNetSpawn(GameObject gameObject)
        {
            // Network-spawned objects are matched to a pending target by name without Unity's
            // clone suffix. An object with no pending target is destroyed. Entries are not removed
            // after use, so the next request for the same prefab overwrites its target.
            if (!_netSpawningObjects.ContainsKey(StringUtils.RemoveCloneSuffix(gameObject.name)))
            {
                _gameObjectCreationService.Destroy(gameObject);
                return;
            }

            // The stored position and rotation are applied, and the object joins the
            // spawned-entities container so ClearCrossingEntities can find it.
            TargetTransform transform = _netSpawningObjects[StringUtils.RemoveCloneSuffix(gameObject.name)];
            gameObject.transform.position = transform.position;
            gameObject.transform.rotation = transform.rotation;
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
        }

        /// <summary>
        /// Called when the emergency vehicle has been loaded
        /// </summary>
        /// <param name="gameObject">Vehicle loaded</param>
        private void OnEmergencySpawn(GameObject gameObject)
        {
            // Uses the target fields set by SpawnVehicleByDistance. The object stays inactive
            // while the spawner places it on the stored lane and point, then is activated.
            gameObject.SetActive(false);
            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<SMKTrafficAI>(), _targetposition.Value, _targetrotation.Value, _laneindex.Value, _pointindex.Value);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Called when train has been loaded
        /// </summary>
        /// <param name="train">Train loaded</param>
        private void OnTrainSpawn(GameObject train)
        {
            // Places this train on the first level crossing whose lane is set and not yet used.
            // The break limits each call to one crossing, so N factory requests fill up to N
            // crossings.
            foreach (LevelCrossingDescriptor lc in _levelCrossings)
            {
                if (lc.lane == -1 || lanesWithTrains.Contains(lc.lane)) continue;
                lanesWithTrains.Add(lc.lane);
                // SPAWN TRAIN
                Quaternion trainRot = Quaternion.LookRotation((_trafficNetworkManager.lanes[lc.lane].points[1].point - _trafficNetworkManager.lanes[lc.lane].conectorA).normalized);
                // Only the yaw is kept, so a sloped lane does not tilt the train.
                trainRot.eulerAngles = new Vector3(0f, trainRot.eulerAngles.y, 0f);
                // Placed at the lane start, one unit above the connector point, at point index 0.
                _trafficSpawner.AddCarAtPositionWithRotation(train.GetComponent<SMKTrafficAI>(), _trafficNetworkManager.lanes[lc.lane].conectorA + new Vector3(0f, 1f, 0f), trainRot, lc.lane, 0);
                train.SetActive(true);

                // SET TRAFFIC LIGHTS RED
                foreach (LogicTrafficLight x in _TrafficLightList)
                {
                    foreach (GraphicTrafficLight gtf in lc.GetComponentsInChildren<GraphicTrafficLight>())
                    {
                        if (x._id == gtf.ID)
                            x.tsTrafficLight.SetState(TSTrafficLight.LightType.Red);
                    }
                }

                // Apply material feedback to atrezzo
                foreach (TellaDor.Graphics.MaterialDescriptor md in train.GetComponentsInChildren<TellaDor.Graphics.MaterialDescriptor>())
                {
                    CreatorTemplates.Instantiate(md.gameObject, TellaDor.SimulatorModes.Mode.Simulation);
                }

                break;
            }
            // The train is added to the list even when no crossing was free, so UnlockTrainEvent
            // still deactivates it.
            trains.Add(train);
            // Only the first train of a run sets the lock and the dead-end handler. Its run ends
            // either at that dead end or after 50 s. CancelInvoke first clears any pending unlock
            // from an earlier run.
            if (!lockTrain)
            {
                lockTrain = true;
                trainEndLane = train.GetComponent<SMKTrafficAI>();
                trainEndLane.DeadEndLaneReached += TrafficService_DeadEndLaneReached;
                CancelInvoke();
                Invoke("UnlockTrainEvent", 50f);
            }
        }

        /// <summary>
        /// The handler detaches itself before unlocking, so it fires once per run.
        /// </summary>
        private void TrafficService_DeadEndLaneReached(object sender)
        {
            trainEndLane.DeadEndLaneReached -= TrafficService_DeadEndLaneReached;
            UnlockTrainEvent();
        }

        /// <summary>
        /// Also called by name through Invoke, so renaming the method breaks the 50 s timeout.
        /// CancelInvoke stops that pending call when the dead-end event unlocks first.
        /// </summary>
        public void UnlockTrainEvent()
        {
            CancelInvoke();
            if (!lockTrain) return;

            // REMOVE TRAINS
            foreach (GameObject t in trains)
            {
                t.SetActive(false);
            }
            trains.Clear();
            // Used crossing lanes are kept across runs so later trains go to other crossings; the
            // list resets once every crossing has had a train.
            if (lanesWithTrains.Count == _levelCrossings.Length)
            {
                lanesWithTrains.Clear();
            }
            lockTrain = false;
        }

        /// <summary>
        /// Overridable hook so derived services can react to each reached point before or instead
        /// of the event.
        /// </summary>
        protected virtual void OnNewNodeReached(LaneInfo laneInfo)
        {
            NewNodeReached?.Invoke(laneInfo);
        }

        /// <summary>
        /// Init other services after having spawned all the vehicles
        /// </summary>
        private void InitSpawner()
        {
            // Turns off the spawner's own start-up initialization and hands it the created
            // vehicles, which may be an empty list. The service is marked ready only after that.
            _trafficSpawner.initializeOnStart = false;
            _trafficSpawner.InitializeMe(_trafficVehicles);

            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        /// <summary>
        /// Set the proper components to the vehicle
        /// </summary>
        private void SetVehicleComponents()
        {
            // Outside replay mode, attaches collision bounds to the user vehicle and each trailer,
            // and parents the spawner and player finder to the user vehicle.
            EncapsulateColliderUtility encapsuleCollider = _encapsuleColliderFactory.Create();
            _playerFinder = _playerFinderFactory.Create();
            _playerReservePoints = _playerFinder.gameObject.GetComponent<SMKPlayerReservePoints>();

            //Set the encapsule collider as a children of the vehicle
            encapsuleCollider.gameObject.transform.position = Vector3.zero;

            // The collider starts at the origin with no rotation before it is parented, so its
            // placement comes from the vehicle.
            encapsuleCollider.gameObject.transform.rotation = Quaternion.identity;
            _vehicleService.MainVehicle.AddChild(encapsuleCollider.transform);

            VehiclePhysics.VehicleBase vehicle = _vehicleService.MainVehicle.GetComponentInVehicle<VehiclePhysics.VehicleBase>();
            // The vehicle's rotation is cleared while child bounds are gathered, so the bounds are
            // measured in the vehicle's own axes; the rotation is then restored and copied to the
            // collider.
            Quaternion q = vehicle.transform.rotation;
            vehicle.transform.rotation = Quaternion.identity;
            encapsuleCollider.AddChildBoundsCollider(vehicle.gameObject, true);
            vehicle.transform.rotation = q;
            encapsuleCollider.gameObject.transform.rotation = vehicle.transform.rotation;

            // Each trailer gets its own collider, built the same way but with bounds from its
            // VPVehicleController object.
            for (int i = 0; i < _vehicleService.Trailers.Length; i++)
            {
                EncapsulateColliderUtility encapsuleColliderTrailer = _encapsuleColliderFactory.Create();
                encapsuleColliderTrailer.gameObject.transform.position = Vector3.zero;
                encapsuleColliderTrailer.gameObject.transform.rotation = Quaternion.identity;
                _vehicleService.Trailers[i].AddChild(encapsuleColliderTrailer.transform);

                VehiclePhysics.VPVehicleController vehicle_trailers = _vehicleService.Trailers[i].GetComponentInVehicle<VehiclePhysics.VPVehicleController>();
                Quaternion qt = vehicle_trailers.transform.rotation;
                vehicle_trailers.transform.rotation = Quaternion.identity;
                encapsuleColliderTrailer.AddChildBoundsCollider(vehicle_trailers.gameObject, true);
                vehicle_trailers.transform.rotation = qt;
                encapsuleColliderTrailer.gameObject.transform.rotation = vehicle_trailers.transform.rotation;
            }

            // Set the traffic spawner and traffic finder as a children of the vehicle
            _trafficSpawner.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_trafficSpawner.transform);

            _playerFinder.transform.position = Vector3.zero;
            _vehicleService.MainVehicle.AddChild(_playerFinder.transform);

            // ADD callbacks
            _playerFinder.LaneChanged += OnPointChanged;
            _playerFinder.ForcedLaneUpdating += OnLaneInfoForcedUpdating;

            _playerReservePoints.StopConnectorFound += OnStopConnectorFound;
            _playerReservePoints.TrafficLightFound += OnTrafficLightFound;

            // Started here, so the behind-vehicle check runs only when the player finder exists.
            StartCoroutine(FindVehicleBehind());

        }

        /// <summary>
        /// Traffic light initialize
        /// </summary>
        private void InitializeTrafficLights()
        {
            // Search all objects with the trafficlight script
            _TrafficLightList = GameObject.FindObjectsOfType<LogicTrafficLight>();
            // Search all objects with the graphic trafficlight script
            GraphicTrafficLight[] GraphicTrafficLights = GameObject.FindObjectsOfType<GraphicTrafficLight>();
            // Store the graphical traffic light
            Dictionary<int, GraphicTrafficLight> matchingTrafficLights = new Dictionary<int, GraphicTrafficLight>();

            GraphicTrafficLight graphicTrafficLightTemp;
            // Graphic lights are keyed by ID, so two graphic lights with the same ID make Add
            // throw.
            for (int i = 0; i < GraphicTrafficLights.Length; i++)
            {
                matchingTrafficLights.Add(GraphicTrafficLights[i].ID, GraphicTrafficLights[i]);
            }
            // Join the graphical and logic traffic lights
            for (int i = 0; i < _TrafficLightList.Length; i++)
            {
                // Logic lights with no graphic light of the same id are left without
                // InitializeTrafficLight.
                if (matchingTrafficLights.TryGetValue(_TrafficLightList[i]._id, out graphicTrafficLightTemp))
                    _TrafficLightList[i].InitializeTrafficLight(graphicTrafficLightTemp);
            }
            // Load the TS traffic lights
            TSTrafficLight[] tsTrafficLights = GameObject.FindObjectsOfType<TSTrafficLight>();
            // Every TS traffic light in the scene is initialized, whether or not it has a matching
            // logic light.
            for (int i = 0; i < tsTrafficLights.Length; i++)
            {
                tsTrafficLights[i].Initialize();
            }

            GraphicTrafficLights = null;
            matchingTrafficLights.Clear();
            matchingTrafficLights = null;
        }

        /// <summary>
        /// Check the simulation mode
        /// </summary>
        /// <returns>The product is a simulator or not</returns>
        private bool IsProductWithTraffic()
        {
            // Only simulation mode gets traffic vehicles and produces light states for the
            // network.
            return simMode.IsSimulationMode();
        }
        /// <summary>
        /// Called when vehicle is created
        /// </summary>
        private void CreateTrafficVehicles()
        {
            // Factory creation is asynchronous through OnVehicleCreated. With zero cars there is
            // nothing to wait for, so the spawner starts and the service becomes ready at once.
            _carsContainer = new GameObject("TrafficCarsContainer");
            _totalcars = CalculateTotalCars();
            if (_totalcars == 0)
            {
                InitSpawner();
                return;
            }
            
            // Spawn vehicles
            for (int j = 0; j < _trafficSetting.VehiclesIds.Count; j++)
            {
                // TryGetValue leaves amount at 0 for a missing id, so that type gets no vehicles.
                _maxVehiclePerType.TryGetValue(_trafficSetting.VehiclesIds[j].Id, out int amount);
                for (int i = 0; i < amount; i++)
                {
                    _trafficVehicleFactoryService.Create(_trafficSetting.VehiclesIds[j].Id, OnVehicleCreated);
                }
            }
        }

        /// <summary>
        /// Calculate Total amount of cars to spawn
        /// </summary>
        private int CalculateTotalCars()
        {
            // Per type, the count is floor(Amount × Proportion / 100). With Amount 33 and
            // proportions 50, 30 and 20, this gives 16, 9 and 6, a total of 31, because flooring
            // drops fractions. A repeated id in VehiclesIds makes Add throw. The local _totalcars
            // shadows the field; the caller stores the result.
            _maxVehiclePerType = new Dictionary<VehicleFactory.TrafficVehicleInfo.Id, int>();
            int _totalcars = 0;
            for (int i = 0; i < _trafficSetting.VehiclesIds.Count; i++)
            {
                int amount = Mathf.FloorToInt(_trafficSpawner.Amount * _trafficSetting.VehiclesIds[i].Proportion / 100f);
                _maxVehiclePerType.Add(_trafficSetting.VehiclesIds[i].Id, amount);
                _totalcars += amount;
            }

            return _totalcars;
        }

        /// <summary>
        /// Get traffic vehicle types from lane info
        /// </summary>
        private List<TSLaneInfo.VehicleType> GetVehicleTypesFromLaneInfo(TSLaneInfo lane)
        {
            // Returns every VehicleType enum value that lane.vehicleType.HasValue reports, in enum
            // order.
            var vehicleTypesArray = Enum.GetValues(typeof(TSLaneInfo.VehicleType));
            List<TSLaneInfo.VehicleType> allowedTypes = new List<TSLaneInfo.VehicleType>();
            for (int i = 0; i < vehicleTypesArray.Length; i++)
            {
                if (lane.vehicleType.HasValue(vehicleTypesArray.GetValue(i)))
                {
                    allowedTypes.Add((TSLaneInfo.VehicleType)vehicleTypesArray.GetValue(i));
                }
            }
            return allowedTypes;
        }
        /// <summary>
        /// Clear the traffic
        /// </summary>
        public void ClearTraffic()
        {
            // Removes every car from the spawner and notifies listeners; SetTrafficIntensity also
            // calls this when intensity is about zero.
            _trafficSpawner.RemoveAllCars();
            OnTrafficCleared?.Invoke();
        }

        /// <summary>
        /// Clear the crossing entities
        /// </summary>
        public void ClearCrossingEntities()
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount and GetChild
            // indexes stay stable during this loop. Networked objects, and networked
            // grandchildren, are destroyed. Other children are deactivated, and simple cars among
            // them are first sent NoEnviromentEvent.
            for (int i = 0; i < _spawnedEntitiesContainer.transform.childCount; i++)
            {
                foreach (Transform ce in _spawnedEntitiesContainer.transform.GetChild(i))
                {
                    if (ce.GetComponent<NetworkIdentity>() != null)
                        Destroy(ce.gameObject);
                }

                if (_spawnedEntitiesContainer.transform.GetChild(i).GetComponent<NetworkIdentity>() != null)
                    Destroy(_spawnedEntitiesContainer.transform.GetChild(i).gameObject);
                else
                {
                    if (ObjectUtil.IsNotNull(_spawnedEntitiesContainer.transform.GetChild(i).GetComponent<SMKTrafficSimpleCar>()))
                        _spawnedEntitiesContainer.transform.GetChild(i).GetComponent<SMKTrafficSimpleCar>().NoEnviromentEvent();
                    _spawnedEntitiesContainer.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            OnCrossingEntityCleared?.Invoke();

            // Trains are reset and moved to (5000, 5000, 5000) rather than destroyed. lockTrain is
            // left unchanged.
            foreach (var t in trains)
            {
                t.GetComponent<TSTrafficAI>().players.Clear();
                t.GetComponent<TSTrafficAI>().fullStop = false;
                t.GetComponent<TSTrafficAI>().ForcedRespawn = false;
                t.transform.position = new Vector3(5000f, 5000f, 5000f);
            }

            // Clearing the used lanes lets the next train request use any crossing again.
            lanesWithTrains.Clear();
        }

        /// <summary>
        /// Set the traffic intensity
        /// </summary>
        /// <param name="intensity">Value 0 to 1</param>
        private void SetTrafficIntensity(float intensity)
        {
            // A locked intensity is not applied; the caller gets NetError.TRAFFIC.
            if (TrafficIntensityLocked)
            {
                SendError(NetError.TRAFFIC);
            }
            else if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out string scenary))
            {
                // The active scenario must match an entry in SCENARIO's values, or First throws.
                TellaDor.Configuration.ExerciseParamValue values = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenary));
                // With HasTraffic "1", the amount is totalAmountOfCars times the clamped
                // intensity, rounded. For example, 40 cars at 0.33 gives RoundToInt(13.2) = 13;
                // otherwise the amount is 0.
                _trafficSpawner.Amount = values.HasTraffic.Equals("1") ? Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * Mathf.Clamp(intensity, 0f, 1f)) : 0;

                // This check uses the unclamped intensity and runs whatever HasTraffic says.
                if (Mathf.Approximately(intensity, 0f))
                {
                    ClearTraffic();
                }

                if (OnTrafficIntensityChanged != null)
                {
                    OnTrafficIntensityChanged(intensity);
                }

                // Stored with two decimals and a decimal point whatever the culture, so 0.5
                // becomes "0.50" even where the culture writes "0,50".
                _contextService.ModifiedExerciseParameteres["TRAFFIC_INTENSITY"] = intensity.ToString("0.00").Replace(",", ".");
            }
        }

        /// <summary>
        /// Spawn an accident in the user's lane based in the difficulty
        /// </summary>
        /// <param name="diff">User choice for spawning difficulty</param>
        public void SpawnAccidentByDifficulty(TDifficulty diff)
        {
            // The distance ahead comes from the difficulty. The request also requires the user to
            // be within _spawnDistanceMargin (36) of the finder's current point.
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(GetDistanceByDifficulty(diff), out position, out rotation);

            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                // The target is stored under the prefab name before NetCreate, because OnNetSpawn
                // looks it up by that name when the object arrives.
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);

                _gameObjectCreationService.NetCreate(_trafficSpawner.CrashPrefab, OnNetSpawn);

                // Raised when the request is made, before the networked object exists.
                if (OnSpawnAccident != null)
                    OnSpawnAccident();
            }
            else
            {
                SendError(NetError.TRAFFIC_ENTITIES);
            }
        }

        /// <summary>
        /// Spawn an accident in the user's lane based in the distance
        /// </summary>
        /// <param name="distance">Distance between ego and entity</param>
        public void SpawnAccidentByDistance(float distance)
        {
            // Takes the distance directly, with no check on the user's distance to the current
            // point.
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                _netSpawningObjects[_trafficSpawner.CrashPrefab.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);
                _gameObjectCreationService.NetCreate(_trafficSpawner.CrashPrefab, OnNetSpawn);

                if (OnSpawnAccident != null)
                    OnSpawnAccident();
            }
            else
            {
                SendError(NetError.TRAFFIC_ENTITIES);
            }

        }

        /// <summary>
        /// Same flow as the accident spawns but with the broken-car prefab, raising
        /// OnSpawnBrokenCar on success.
        /// </summary>
        public void SpawnBrokenCarByDifficulty(TDifficulty diff)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(GetDistanceByDifficulty(diff), out position, out rotation);
            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);
                _gameObjectCreationService.NetCreate(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);

                OnSpawnBrokenCar?.Invoke();
            }
            else
                SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Takes the distance directly but still requires the user to be within the spawn margin of
        /// the current point.
        /// </summary>
        public void SpawnBrokenCarByDistance(float distance)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            if (position != null && rotation != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[_trafficSpawner.BrokenCarPrefab.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);
                _gameObjectCreationService.NetCreate(_trafficSpawner.BrokenCarPrefab, OnNetSpawn);

                OnSpawnBrokenCar?.Invoke();
            }
            else
                SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Spawn an emergency vehicle behind the user's vehicle based in the distance
        /// </summary>
        /// <param name="distance">Distance between ego and entity</param>
        public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f)
        {
            // The requested gap is measured from the rear of the user vehicle: for example, a 10 m
            // request with a 12 m vehicle length searches 22 m behind the finder's point.
            var length = CalculateVehicleLength();
            var speed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            distance = length + distance;
            // This overload also fills the shared lane and point fields that OnEmergencySpawn
            // reads.
            GetPositionAndRotationBehind(distance, out _targetposition, out _targetrotation, out _pointindex, out _laneindex);
            if (_targetposition != null && _targetrotation != null && _laneindex != null && _pointindex != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                // The factory creates an Ambulance and OnEmergencySpawn places it once loaded.
                _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.Ambulance, OnEmergencySpawn);
                OnVehicledSpawned?.Invoke(vType);
            }
            else
                SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Spawn a train in the level crossings
        /// </summary>
        public void SpawnTrainInLevelCrossing()
        {
            // While a train run is active no new trains are requested.
            if (lockTrain) return;
            foreach (LevelCrossingDescriptor lc in _levelCrossings)
            {
                // One train is requested per crossing; each OnTrainSpawn callback picks the next
                // crossing not yet used.
                _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.Train, OnTrainSpawn);
            }
        }

        /// <summary>
        /// Spawn a crossing by distance
        /// </summary>
        /// <param name="cType">Cossing entity type</param>
        /// <param name="distance">Crossing entity distance</param>
        public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f)
        {
            Vector3? position;
            Quaternion? rotation;
            GetPositionAndRotationCrossEntity(distance, out position, out rotation);
            if (position != null && rotation != null)
            {
                // The prefab is the first crossing entity whose CrossingEntityMovement type
                // matches, so CrossingEntities must hold one of the requested type.
                GameObject go = _trafficSpawner.CrossingEntities.Find(item => item.GetComponent<CrossingEntityMovement>().Type == cType);
                _netSpawningObjects[go.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);
                _gameObjectCreationService.NetCreate(go, OnNetSpawn);
                OnCrossingEntitySpawned?.Invoke(cType);
            }
            else
                SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Spawn a crossing entity by difficulty
        /// </summary>
        /// <param name="cType">Cossing entity type</param>
        /// <param name="diff">User choice for spawning difficulty</param>
        public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
        {
            // Position and rotation start as null so the HasValue checks fail if the search
            // returns early.
            System.Nullable<Vector3> position;
            position = default(System.Nullable<Vector3>);
            System.Nullable<Quaternion> rotation;
            rotation = default(System.Nullable<Quaternion>);
            GameObject go = _trafficSpawner.CrossingEntities.Find(item => item.GetComponent<CrossingEntityMovement>().Type == cType);
            var c = go.GetComponent<CrossingEntityMovement>();
            // d.x is the distance ahead of the user and d.y the distance the entity walks in the
            // time the user needs to cover d.x.
            Vector2 d = GetDistancesByDifficulty(diff, go.GetComponent<CrossingEntityMovement>());
            // 3.6 × d.y / kmhSpeed is the walking time in seconds. For example, d.y = 20 m at 5
            // km/h gives 14.4 s, plus 6 s, for 20.4 s; the floor is 15 s. The value is static, so
            // it applies to every crossing entity.
            CrossingEntityMovement.Autodestroy_time = Mathf.Max(15f, 6f + 3.6f * d.y / c.kmhSpeed);
            // The entity starts d.y to the side of the lane, so at its speed it reaches the lane
            // about when the user arrives.
            GetPositionAndRotationCrossEntity(d.x, out position, out rotation, d.y);
            if (position.HasValue && rotation.HasValue && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                _netSpawningObjects[go.name] = new TargetTransform(position.Value, rotation.Value, -1, -1);
                _gameObjectCreationService.NetCreate(go, OnNetSpawn);
                OnCrossingEntitySpawned?.Invoke(cType);
            }
            else SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Return the information of user lane
        /// </summary>
        public LaneInfo CurrentLaneInfo()
        {
            // Returns the shared instance that OnPointChanged and forced updates refill in place.
            return _currentLaneInfo;
        }

        /// <summary>
        /// Compute the distance according the difficult
        /// </summary>
        /// <param name="diff">User choice</param>
        private float GetDistanceByDifficulty(TDifficulty diff)
        {
            // The base distance is 0.75 s of travel at the current speed plus the theoretical
            // braking distance, with a floor of 16 m.
            const float minDistance = 16f;

            var rigidBody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            var distance = rigidBody.SpeedInMeterPerSecond() * 0.75f + _vehicleService.MainVehicle.Dynamics.TheoricalBrakingDistanceInMeters();

            if (distance <= minDistance)
            {
                distance = minDistance;
            }
            // Easy triples the distance, Medium adds 20 percent and Hard removes 20 percent. At 20
            // m/s with 25 m of braking, the base is 40 m, giving 120, 48 and 32 m. At a standstill
            // the 16 m floor gives 48, 19.2 and 12.8 m.
            switch (diff)
            {
                case TDifficulty.Easy:
                    distance = distance + (distance * 2);
                    break;
                case TDifficulty.Medium:
                    distance = distance + (distance * 0.2f);
                    break;
                case TDifficulty.Hard:
                    distance = distance - (distance * 0.2f);
                    break;
            }

            return distance;
        }

        /// <summary>
        /// Speed is floored at 1 m/s so the division cannot blow up when the user is stopped.
        /// </summary>
        private Vector2 GetDistancesByDifficulty(TDifficulty diff, CrossingEntityMovement crossingEntity)
        {
            Vector2 vector;
            var speedInMeterPerSecond = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInMeterPerSecond();
            if (speedInMeterPerSecond <= 1f)
            {
                speedInMeterPerSecond = 1f;
            }
            var distance = GetDistanceByDifficulty(diff);
            // Time the user needs to cover the difficulty distance; for example 48 m at 20 m/s
            // takes 2.4 s.
            var seconds = distance / speedInMeterPerSecond;

            // Multiplying by 10/36 converts km/h to m/s. At 5 km/h (about 1.39 m/s) over 2.4 s,
            // the entity walks about 3.3 m.
            var pedestrianSpeedInMeter = crossingEntity.kmhSpeed * 10f / 36f;
            var pedestrianDistance = pedestrianSpeedInMeter * seconds;
            vector = new Vector2(distance, pedestrianDistance);
            return vector;
        }

        /// <summary>
        /// Compute the position of an object relative to a position
        /// </summary>
        public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
        {
            // Positive distances are measured ahead of the finder's point. Zero or negative ones
            // are measured behind, with the vehicle length added: for example, -10 with a 12 m
            // length searches 22 m back.
            if (distance > 0)
            {
                GetPositionAndRotationInFrontOf(distance, out position, out rotation);
            }
            else
            {
                var length = CalculateVehicleLength();
                distance = length + (-distance);
                GetPositionAndRotationBehind(distance, out position, out rotation);
            }
        }

        /// <summary>
        /// Calculate de length of the vehicle to know the real margin to spawn an accident
        /// </summary>
        /// <returns></returns>
        private float CalculateVehicleLength()
        {
            // Straight-line distance from the main vehicle's position to that of the last vehicle
            // reported ready, used as the length to clear when spawning behind.
            Vector3 mainPoint = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
            Vector3 lastPoint = _lastVehicleQuery.VehicleTransform.Position;
            return (mainPoint - lastPoint).magnitude;
        }

        /// <summary>
        /// Get speed of use lane
        /// </summary>
        public float GetUserLaneSpeed()
        {
            float speed;

            // Gives PositiveInfinity when there is no lane network, the lane index is out of the
            // checked range, or the lane allows crossing entities; otherwise it gives the lane's
            // maxSpeed.
            int laneindex = _playerFinder.laneFound;

            if (_trafficNetworkManager == null || _trafficNetworkManager.lanes == null)
                return System.Single.PositiveInfinity;

            if (laneindex < 0 || laneindex > _trafficNetworkManager.lanes.Length)
                speed = System.Single.PositiveInfinity;

            else
            {
                if (_trafficNetworkManager.lanes != null && (_trafficNetworkManager.lanes[laneindex].vehicleType & TSLaneInfo.VehicleType.crossing) == 0)
                    speed = _trafficNetworkManager.lanes[laneindex].maxSpeed;
                else
                    speed = System.Single.PositiveInfinity;
            }

            return speed;
        }

        /// <summary>
        /// Destroy the service
        /// </summary>
        private void OnDestroy()
        {
            // Detaches the handlers added in Inject and SetVehicleComponents; the null checks
            // cover replay mode, where the finder and reserve points were never set up.
            Destroy(_carsContainer);
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;

            // Remove callback
            if (_playerFinder != null)
            {
                _playerFinder.LaneChanged -= OnPointChanged;
                _playerFinder.ForcedLaneUpdating -= OnLaneInfoForcedUpdating;
            }
            if (_playerReservePoints != null)
            {
                _playerReservePoints.StopConnectorFound -= OnStopConnectorFound;
                _playerReservePoints.TrafficLightFound -= OnTrafficLightFound;
            }
            StopAllCoroutines();
        }

        /// <summary>
        /// Get the position in front of the vehicle
        /// </summary>
        private Vector3? GetPositionInFrontOfCar(float distance)
        {
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float dis = 0f;

            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    Vector3 d = _trafficNetworkManager.lanes[lane].points[point + 1].point - _trafficNetworkManager.lanes[lane].points[point].point;
                    dis += d.magnitude;
                    point++;
                }
                else if (point == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    for (int k = 0; k < _trafficNetworkManager.lanes[lane].connectors.Length; k++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[k].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[k].nextLane;
                            point = 0;
                            break;
                        }
                    }
                    if (point != 0)
                        return null;
                }
            }
            return _trafficNetworkManager.lanes[lane].points[point].point;
        }

        /// <summary>
        /// Get the position behind the vehicle
        /// </summary>
        private Vector3? GetPositionBehindCar(float distance)
        {
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float dis = 0f;

            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    Vector3 d = _trafficNetworkManager.lanes[lane].points[point].point - _trafficNetworkManager.lanes[lane].points[point - 1].point;
                    dis += d.magnitude;
                    point--;
                }
                else
                {
                    return null;
                }
            }
            return _trafficNetworkManager.lanes[lane].points[point].point;
        }

        /// <summary>
        /// Get the position and rotation in front of the vehicle
        /// </summary>
        private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position, out Quaternion? rotation)
        {
            // Walks lane points forward from the finder's point, adding segment lengths until the
            // sum reaches the distance, so the result overshoots to the next point. For example, 5
            // m segments and a 12 m request stop 3 points ahead at 15 m.
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            position = null;
            rotation = null;

            Vector3 d = Vector3.zero;
            float dis = 0f;
            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    d = _trafficNetworkManager.lanes[lane].points[point + 1].point - _trafficNetworkManager.lanes[lane].points[point].point;
                    dis += d.magnitude;
                    point++;
                }
                else if (point == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    // At a lane's last point the walk follows the first Straight connector to the
                    // start of its next lane; the connector's own length is not added.
                    for (int k = 0; k < _trafficNetworkManager.lanes[lane].connectors.Length; k++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[k].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[k].nextLane;
                            point = 0;
                            break;
                        }
                    }
                    // With no Straight connector, point keeps its last index, and the method
                    // returns with position and rotation still null.
                    if (point != 0)
                        return;
                }

            }
            position = _trafficNetworkManager.lanes[lane].points[point].point;
            // The rotation faces along the last walked segment, that is, along the lane's travel
            // direction.
            rotation = Quaternion.LookRotation(d.normalized);
        }
        /// <summary>
        /// Get the position and rotation in front of the vehicle
        /// </summary>
        private void GetPositionAndRotationInFrontOf(float distance, out Vector3? position, out Quaternion? rotation, out int? pointindex, out int? laneindex)
        {
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            position = null;
            rotation = null;
            // On failure the indexes stay 0 rather than null, so callers must also test position
            // and rotation.
            laneindex = 0;
            pointindex = 0;
            Vector3 d = Vector3.zero;
            float dis = 0f;

            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    d = _trafficNetworkManager.lanes[lane].points[point + 1].point - _trafficNetworkManager.lanes[lane].points[point].point;
                    dis += d.magnitude;
                    point++;
                }
                else if (point == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    for (int k = 0; k < _trafficNetworkManager.lanes[lane].connectors.Length; k++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[k].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[k].nextLane;
                            point = 0;
                            break;
                        }
                    }
                    if (point != 0)
                        return;
                }

            }
            // FIX not spawning in lanes without allowed traffic or with cars already reserved
            if (_trafficNetworkManager.lanes[lane].totalDistance < _spawnDistanceMargin ||
                 _trafficNetworkManager.lanes[lane].points[point].carwhoReserved != null)
            {
                return;
            }

            position = _trafficNetworkManager.lanes[lane].points[point].point;
            rotation = Quaternion.LookRotation(d.normalized);
            laneindex = lane;
            pointindex = point;

            // Enable spawning by untagging the reeservation
            coroutineService.StartCoroutine(this, _playerReservePoints.UnReservePointsImmediate());
        }

        /// <summary>
        /// Get the position and rotation behind the vehicle
        /// </summary>
        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation)
        {
            // Walks backward only within the current lane and stops at point index 1. If the lane
            // start comes before the distance is covered, it returns with nulls.
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float dis = 0f;
            Vector3 d = Vector3.zero;
            position = null;
            rotation = null;

            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    d = _trafficNetworkManager.lanes[lane].points[point].point - _trafficNetworkManager.lanes[lane].points[point - 1].point;
                    dis += d.magnitude;
                    point--;
                }
                else
                {
                    return;
                }
            }
            position = _trafficNetworkManager.lanes[lane].points[point].point;
            // The segment vector points forward along the lane, so the spawned object faces the
            // direction of travel, not the user.
            rotation = Quaternion.LookRotation(d.normalized);
        }

        /// <summary>
        /// Get the position and rotation behind the vehicle
        /// </summary>
        private void GetPositionAndRotationBehind(float distance, out Vector3? position, out Quaternion? rotation, out int? pointindex, out int? laneindex)
        {
            // Same backward walk as the three-argument overload, but it also reports lane and
            // point indexes, which stay null on failure.
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            float dis = 0f;
            Vector3 d = Vector3.zero;
            position = null;
            rotation = null;
            pointindex = null;
            laneindex = null;
            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point > 1)
                {
                    d = _trafficNetworkManager.lanes[lane].points[point].point - _trafficNetworkManager.lanes[lane].points[point - 1].point;
                    dis += d.magnitude;
                    point--;
                }
                else
                {
                    return;
                }
            }
            position = _trafficNetworkManager.lanes[lane].points[point].point;
            rotation = Quaternion.LookRotation(d.normalized);
            laneindex = lane;
            // The point index is one past the found point. For example, from point 10 with 4 m
            // segments, a 10 m request stops at point 7 (12 m) and reports index 8.
            pointindex = point + 1;
        }

        /// <summary>
        /// Get the position and rotation for the crossing entity
        /// </summary>
        private void GetPositionAndRotationCrossEntity(float distance, out Vector3? position, out Quaternion? rotation, float lateraldistance = 5f)
        {
            // Refuses (returns nulls) while the user is on a connector. Unlike the other forward
            // walks, it stops exactly at the distance inside a segment. For example, with 5 m
            // segments, 12 m lands 2 m past the second point ahead.
            int lane = _playerFinder.laneFound;
            int point = _playerFinder.pointFound;
            position = null;
            rotation = null;

            Vector3 d = Vector3.zero;
            Vector3 d2 = Vector3.zero;

            float dis = 0f;
            float leftDistance = 0f;

            if (_playerFinder.connectorFound != -1)
                return;

            while (dis < distance)
            {
                if (lane < _trafficNetworkManager.lanes.Length && point < _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    d = _trafficNetworkManager.lanes[lane].points[point + 1].point - _trafficNetworkManager.lanes[lane].points[point].point;

                    if (distance <= dis + d.magnitude)
                    {
                        leftDistance = distance - dis;
                        d2 = _trafficNetworkManager.lanes[lane].points[point].point + d.normalized * leftDistance;
                        break;
                    }
                    else
                        dis += d.magnitude;
                    point++;
                }
                else if (point == _trafficNetworkManager.lanes[lane].points.Length - 1)
                {
                    // Crosses lane ends by the first Straight connector; without one, it returns
                    // nulls.
                    for (int k = 0; k < _trafficNetworkManager.lanes[lane].connectors.Length; k++)
                    {
                        if (_trafficNetworkManager.lanes[lane].connectors[k].direction == TSLaneConnector.Direction.Straight)
                        {
                            lane = _trafficNetworkManager.lanes[lane].connectors[k].nextLane;
                            point = 0;
                            break;
                        }
                    }
                    if (point != 0)
                        return;
                }
            }
            // Cross(up, d) is the horizontal right-hand side of the travel direction in Unity's
            // coordinate system.
            Vector3 pedestrianFlatDirection = Vector3.Cross(Vector3.up, d).normalized;

            //ensure that the pedestrian is not placed too near if the car has already passed over its position
            Vector3 dir = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward;
            Vector3 vehPos = _vehicleService.MainVehicle.Dynamics.VehicleTransform.Position;
            Vector3 dirToPlayer = _trafficNetworkManager.lanes[_playerFinder.laneFound].points[_playerFinder.pointFound].point - vehPos;
            // dirToPlayer runs from the vehicle to the finder's current point. A dot product below
            // -0.3 means that point is already behind the vehicle, so the spawn point is pushed
            // forward by the distance to it.
            if( Vector3.Dot(dirToPlayer, dir) < -0.3f )
            {
                d2 = d2 + d.normalized * _playerFinder.CurrentDistanceToPoint;
            }

            // The entity starts lateraldistance (5 m by default) to the right of the lane point
            // and faces left, so it walks across the lane.
            position = d2 + pedestrianFlatDirection * lateraldistance;

            rotation = Quaternion.LookRotation(pedestrianFlatDirection * (-1));
        }

        /// <summary>
        /// Set the traffic spawner amount
        /// </summary>
        private void SetTrafficIntensity()
        {
            // The stored text is parsed with the invariant culture, so "0.50" reads as 0.5
            // whatever the machine's culture.
            if (_contextService.OriginalExerciseParameteres.TryGetValue("TRAFFIC_INTENSITY", out string trafficIntensity))
            {
                // Assigning the property runs SetTrafficIntensity(float). That call applies the
                // lock, the clamp, the clear on zero and the change event.
                TrafficIntensity = float.Parse(trafficIntensity, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

                if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out string scenary))
                {
                    var values = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scenary));

                    // The amount is then recomputed from the property without clamping, using the
                    // same HasTraffic rule.
                    _trafficSpawner.Amount = values.HasTraffic.Equals("1") ? Mathf.RoundToInt(_trafficSpawner.totalAmountOfCars * TrafficIntensity) : 0;
                }
            }
        }
        /// <summary>
        /// Detect which vehicle is behind 
        /// </summary>
        private IEnumerator FindVehicleBehind()
        {
            // Once per second, looks back along the user's current lane for the nearest car within
            // about 10 m and raises VehicleBehind for it. The loop ends when the lane array
            // becomes null.
            WaitForSeconds findWait = new WaitForSeconds(1f);
            while (_trafficNetworkManager.lanes != null)
            {
                var laneindex = _playerFinder.laneFound;
                var pointindex = _playerFinder.pointFound;
                // An invalid lane index skips this pass and retries after the wait.
                if (laneindex < 0 || laneindex >= _trafficNetworkManager.lanes.Length)
                {
                    yield return findWait;
                    continue;
                }
                TSLaneInfo lane = _trafficNetworkManager.lanes[laneindex];
                float dis = 0f;
                TSPoints point;

                // Walks back from the user's point, adding each segment before checking the
                // earlier point. For example, from point 6 with 4 m segments, it checks points 5,
                // 4 and 3 and stops after the third, once the sum reaches 12 m.
                for (var i = pointindex; i > 0; i--)
                {
                    if (lane.points.Length > i - 1)
                    {
                        point = lane.points[i - 1];
                        if (_trafficNetworkManager.lanes.Length <= laneindex || lane.points.Length <= i)
                            break;

                        dis += (lane.points[i].point - point.point).magnitude;
                        // The first reserved point found describes the car behind with its type,
                        // speed, depth, height, distance and current point. Cars with a MultiTag
                        // holding the Emergency tag are flagged as emergency.
                        if (point != null && point.carwhoReserved != null)
                        {
                            var vehicle = point.carwhoReserved;
                            var arg = new VehicleAroundEventsArg(new TrafficVehicleData(vehicle.myVehicleType, vehicle.CarSpeed, vehicle.carDepth, vehicle.carHeight), dis, vehicle.currenPoint, false);
                            if (vehicle.GetComponent<MultiTag>() != null)
                            {
                                if (MultiTagUtils.HasTag(vehicle.gameObject, Tags.Emergency))
                                {
                                    arg.IsEmergencyCar = true;
                                }
                            }

                            if (VehicleBehind != null)
                            {
                                VehicleBehind(arg);
                            }
                            break;
                        }
                        if (dis >= 10f)
                            break;

                        point = null;
                    }
                }

                lane = null;
                yield return findWait;
            }
        }

        /// <summary>
        /// Get the Traffic Stop Point between Origin and End lanes
        /// </summary>
        /// <param name="originLane"></param>
        /// <param name="endLane"></param>
        /// <returns></returns>
        public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
        {
            // Returns the first connector of the origin lane whose next lane is the same object as
            // endLane, or null when none leads there.
            for (int i = 0; i < originLane.connectors.Length; i++)
            {
                int nextLane = originLane.connectors[i].nextLane;
                if (_trafficNetworkManager.lanes[nextLane] == endLane)
                {
                    return originLane.connectors[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Spawn an vehicle in the user's lane based in the distance
        /// </summary>
        /// <param name="distance">Distance between ego and entity</param>
        public void SpawnVehicleForOvertaking(float distance = 10f)
        {
            var length = CalculateVehicleLength();
            var speed = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour();
            // The placement distance comes from GetDistanceByDifficulty(Easy), three times the
            // reaction-plus-braking base.
            distance = GetDistanceByDifficulty(TDifficulty.Easy);
            GetPositionAndRotationInFrontOf(distance, out _targetposition, out _targetrotation, out _pointindex, out _laneindex);
            // FIX not spawning in lanes without allowed cars
            if (_targetposition != null && _targetrotation != null && _laneindex != null && _pointindex != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin
                && (_trafficNetworkManager.lanes[_laneindex.Value].vehicleType & TSLaneInfo.VehicleType.crossing) == 0)
            {
                // A CRV is requested; OnVehicleOvertakingSpawn places it using the shared target
                // fields set just above.
                _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.CRV, OnVehicleOvertakingSpawn);

                OnVehicleOvertakingSpawned?.Invoke();
            }
            else
                SendError(NetError.TRAFFIC_ENTITIES);
        }

        /// <summary>
        /// Spawn an vehicle in the user's lane based in the distance
        /// </summary>
        /// <param name="distance">Distance between ego and entity</param>
        public void SpawnSlowVehicle(float distance = 10f)
        {
            // Uses the Easy difficulty distance, like the overtaking spawn.
            distance = GetDistanceByDifficulty(TDifficulty.Easy);
            GetPositionAndRotationInFrontOf(distance, out _targetposition, out _targetrotation, out _pointindex, out _laneindex);
            if (_targetposition != null && _targetrotation != null && _laneindex != null && _pointindex != null && _playerFinder.CurrentDistanceToPoint <= _spawnDistanceMargin)
            {
                // FIX not spawning in lanes without allowed cars
                if ((_trafficNetworkManager.lanes[_laneindex.Value].vehicleType & TSLaneInfo.VehicleType.crossing) > 0)
                    return;

                // A Mixta3CX is requested and OnSlowVehicleSpawn places it using the shared target
                // fields.
                _trafficVehicleFactoryService.Create(TrafficVehicleInfo.Id.Mixta3CX, OnSlowVehicleSpawn);
            }
        }

        /// <summary>
        /// Called when vehicle has been loaded
        /// </summary>
        /// <param name="gameObject">Vehicle loaded</param>
        private void OnSlowVehicleSpawn(GameObject gameObject)
        {
            // Placed while inactive, then activated under the spawned-entities container. Its
            // particles are initialized and every child AudioSource is enabled.
            gameObject.SetActive(false);
            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<SMKTrafficAI>(), _targetposition.Value, _targetrotation.Value, _laneindex.Value, _pointindex.Value);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);

            gameObject.GetComponent<TrafficParticleEmmiter>().Initialize();

            foreach (AudioSource audio in gameObject.GetComponentsInChildren<AudioSource>())
            {
                audio.enabled = true;
            }
        }


        /// <summary>
        /// Called when vehicle has been loaded
        /// </summary>
        /// <param name="gameObject">Vehicle loaded</param>
        private void OnVehicleOvertakingSpawn(GameObject gameObject)
        {
            gameObject.SetActive(false);
            // The speed cap is set before placement to 80 percent of the lane's maxSpeed (for
            // example, 50 gives 40), so the user can overtake it.
            gameObject.GetComponent<TSTrafficAI>()._maxCarSpeed = _trafficNetworkManager.lanes[_laneindex.Value].maxSpeed * 0.8f;

            _trafficSpawner.AddCarAtPositionWithRotation(gameObject.GetComponent<SMKTrafficAI>(),
                _targetposition.Value, _targetrotation.Value, _laneindex.Value, _pointindex.Value);
            gameObject.transform.parent = _spawnedEntitiesContainer.transform;
            gameObject.SetActive(true);

            gameObject.GetComponent<TrafficParticleEmmiter>().Initialize();

            foreach (AudioSource audio in gameObject.GetComponentsInChildren<AudioSource>())
            {
                audio.enabled = true;
            }
        }


        #region -------------- RUNTIME POOLING -----------------------------

        /// <summary>
        /// Spawn a traffic entity from the factory service
        /// </summary>
        /// <param name="id">Traffic vehicle info ID</param>
        /// <param name="output">Coroutine result to pass the traffic AI</param>
        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id id, 
            int laneindex,
            CoroutineResult<TSTrafficAI> output)
        {
            // Each id gets its own pool list on first use. An inactive pooled vehicle is reused;
            // otherwise one is created and added to the pool in the factory callback.
            if (!runtimePool.ContainsKey(id))
                runtimePool[id] = new List<TSTrafficAI>();

            TSTrafficAI vehicle = null;
            if(runtimePool[id].Exists(item => !item.gameObject.activeInHierarchy))
            {
                vehicle = runtimePool[id].First(item => !item.gameObject.activeInHierarchy);
            }
            else
            {
                FactoryService.Create(id, go =>
                {
                    vehicle = go.GetComponent<TSTrafficAI>();
                    runtimePool[id].Add(vehicle);
                });
            }

            // Waits a frame at a time until the factory callback has set the vehicle; if the
            // callback already ran during Create, no wait happens.
            while (vehicle == null)
                yield return CoroutineUtils.WaitForTheNextFrame();

            // Placed at the start of the given lane, then returned to the caller through
            // output.result.
            SpawnOnNet(vehicle, laneindex);

            output.result = vehicle;
        }

        /// <summary>
        /// Spawn a traffic entity from the factory service
        /// </summary>
        /// <param name="id">Traffic vehicle info ID</param>
        /// <param name="output">Coroutine result to pass the traffic AI</param>
        public IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id id, 
            Vector3 pos, 
            Quaternion rot, 
            int laneindex, 
            int pointIndex, 
            CoroutineResult<TSTrafficAI> output)
        {
            // Same pool lookup as the lane-start overload, but the vehicle is placed at the given
            // position, rotation, lane and point.
            if (!runtimePool.ContainsKey(id))
                runtimePool[id] = new List<TSTrafficAI>();

            TSTrafficAI vehicle = null;
            if (runtimePool[id].Exists(item => !item.gameObject.activeInHierarchy))
            {
                vehicle = runtimePool[id].First(item => !item.gameObject.activeInHierarchy);
            }
            else
            {
                FactoryService.Create(id, go =>
                {
                    vehicle = go.GetComponent<TSTrafficAI>();
                    runtimePool[id].Add(vehicle);
                });
            }

            while (vehicle == null)
                yield return CoroutineUtils.WaitForTheNextFrame();

            TrafficSpawner.AddCarAtPositionWithRotation(vehicle, pos, rot, laneindex, pointIndex);
            output.result = vehicle;

            // Waits one more frame after placing the vehicle before the coroutine ends.
            yield return CoroutineUtils.WaitForTheNextFrame();
        }

        /// <summary>
        /// Spawn vehicle on network manager trafficspawner
        /// </summary>
        /// <param name="car">Vehicle</param>
        /// <param name="laneIndex">Lane where spawns</param>
        private void SpawnOnNet(TSTrafficAI car, int laneIndex)
        {
            // Places the car at the lane's start connector, facing its second point, at point
            // index 0.
            Quaternion rot = Quaternion.LookRotation((_trafficNetworkManager.lanes[laneIndex].points[1].point - _trafficNetworkManager.lanes[laneIndex].conectorA).normalized);
            _trafficSpawner.AddCarAtPositionWithRotation(car, _trafficNetworkManager.lanes[laneIndex].conectorA, rot, laneIndex, 0);
        }

        /// <summary>
        /// Spawn a traffic entity from the factory
        /// </summary>
        /// <param name="vehicleType"></param>
        /// <param name="laneIndex"></param>
        /// <param name="entity"></param>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
        {
            // Takes the first spawner car of the type, active or not; First throws if the spawner
            // has none.
            var car = _trafficSpawner.TrafficCars.First(item => item.myVehicleType == trafficentityType);
            SpawnOnNet(car, laneindex);
        }

        /// <summary>
        /// Spawn a traffic entity from the factory
        /// </summary>
        /// <param name="vehicleType"></param>
        /// <param name="laneIndex"></param>
        /// <param name="entity"></param>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
        {
            // Only inactive spawner cars of the type qualify, and First throws when none is free.
            var car = _trafficSpawner.TrafficCars.First(item =>
                item.myVehicleType == trafficentityType && !item.gameObject.activeInHierarchy);

            SpawnOnNet(car, laneindex);
            entity = car;
        }

        /// <summary>
        /// Spawn a traffic entity from the factory
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="laneIndex"></param>
        public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
        {
            // Places the given vehicle at the start of the lane, facing its second point, at point
            // index 0.
            Quaternion rot = Quaternion.LookRotation((_trafficNetworkManager.lanes[laneindex].points[1].point - _trafficNetworkManager.lanes[laneindex].conectorA).normalized);
            _trafficSpawner.AddCarAtPositionWithRotation(vehicleAi, _trafficNetworkManager.lanes[laneindex].conectorA, rot, laneindex, 0);
        }

        /// <summary>
        /// Spawn a traffic entity from the factory
        /// </summary>
        /// <param name="laneIndex"></param>
        /// <param name="entity"></param>
        public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex,
            int pointIndex, out TSTrafficAI entity)
        {
            // Places the first inactive spawner car of the type at the given position, rotation,
            // lane and point.
            var car = _trafficSpawner.TrafficCars.First(item => item.myVehicleType == trafficentityType && !item.gameObject.activeInHierarchy);
            _trafficSpawner.AddCarAtPositionWithRotation(car, pos, rot, laneIndex, pointIndex);
            entity = car;
        }

        /// <summary>
        /// Release the entity from the spawner list by pool ID
        /// </summary>
        /// <param name="entity">Traffic vehicle AI</param>
        public void ReleaseTrafficEntity(TSTrafficAI entity)
        {
            // Vehicles from the runtime pool are deactivated and parked at the unused-assets
            // position so SpawnTrafficEntity can reuse them; any other vehicle is removed from the
            // spawner.
            foreach(TrafficVehicleInfo.Id id in runtimePool.Keys)
            {
                if (!runtimePool[id].Contains(entity))
                    continue;

                entity.gameObject.SetActive(false);
                entity.gameObject.transform.position = _globalSceneryService.SceneryData.unusedAssetsPosition;
                return;
            }

            // if the entity is not part of the pool, try to remove it
            _trafficSpawner.RemoveCar(entity);
        }

        #endregion

        /// <summary>
        /// Factory of encapsulate colliders
        /// </summary>
        public class ColliderFactory : Factory<EncapsulateColliderUtility>
        {
        }

        /// <summary>
        /// Factory of traffic player finders
        /// </summary>
        public class PlayerFinderFactory : Factory<SMKTrafficPlayerFinder>
        {
        }
    }
}
