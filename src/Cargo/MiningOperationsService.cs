using System;
using System.Collections;
using System.Collections.Generic;
using Assets.tellador.platform.DeformableMeshes;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The mining operations of a scene. At InitializeInScene it readies the scene's cargo manager (the
    /// SceneryCargoManager of the scene, or a new one), the remote unload zone (cargo unloaded by the other
    /// simulators), the dumper spawner and the deformable ground zones through a DeformableMeshController (server mode
    /// with level of detail in the simulator; client mode in the instructor station, which mimics the tiles sent over
    /// the network). Once the main vehicle is in the scene it
    /// builds the pool of dumper trucks (instances of the dumper prefab) and raises IsVehiclePoolReady. A dumper sent
    /// away goes back to the pool when it stops at the end of its path.
    /// </summary>
    public class MiningOperationsService : MonoService, IMiningOperationsService, ISceneService
    {
        public class TileModifiedEventArgs : EventArgs
        {
            public int Zoneid { get; private set; }
            public int TileIndex { get; private set; }
            public float[] HeightsArray { get; private set; }

            public TileModifiedEventArgs(int zoneId, int tileIndex, float[] heightsArray)
            {
                Zoneid = zoneId;
                TileIndex = tileIndex;
                HeightsArray = heightsArray;
            }
        }

        [Tooltip("Prefab del volquete (TSTrafficAI, TSNavigation y su UnloadZoneContainer)")]
        [SerializeField]
        private GameObject _dumperPrefab;

        [Tooltip("Numero de volquetes instanciados en el pool")]
        [SerializeField]
        private int _dumperPoolSize = 2;

        [Tooltip("Cada cuantos segundos se comprueba si un volquete liberado ha llegado al final de su camino")]
        [SerializeField]
        private float _dumperCheckRate = 0.5f;

        [Inject] private DiContainer _container;
        [Inject] private INetworkMessageService _netService;
        [Inject] private ISimulatorModes _simMode;
        [Inject] private VehicleDynamics.IVehicleService _vehicleService;

        private ServiceReady _onServiceReady;

        // Scene objects injected after the service is ready (a vehicle spawned later) are told at once.
        public override event ServiceReady OnServiceReady
        {
            add
            {
                _onServiceReady += value;
                if (IsServiceReady && value != null) value(this);
            }
            remove { _onServiceReady -= value; }
        }
        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action IsVehiclePoolReady;
        public event EventHandler<TileModifiedEventArgs> TileModified;

        private ISceneryCargoManager _cargoManager;
        private RemoteUnloadZone _remoteUnloadZone;
        private CargoDumperSpawnerManager _dumperSpawner;
        private bool _isVehiclePoolReady;

        private readonly List<TSTrafficAI> _freeDumpers = new List<TSTrafficAI>();
        private readonly List<TSTrafficAI> _usedDumpers = new List<TSTrafficAI>();
        private readonly Dictionary<int, DeformableMeshZone> _meshZones = new Dictionary<int, DeformableMeshZone>();
        private NetworkMessageID _meshTileMessageId;
        private DeformableMeshController _meshController;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 0, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            bool isClient = _simMode.IsInstructorMode();

            _cargoManager = FindObjectOfType<SceneryCargoManager>();
            if (_cargoManager == null)
                _cargoManager = _container.InstantiateComponent<SceneryCargoManager>(new GameObject("SceneryCargoManager"));

            _remoteUnloadZone = _container.InstantiateComponent<RemoteUnloadZone>(gameObject);
            _remoteUnloadZone.Initialize(_netService);

            _netService.RegisterServerBroadcastOthers<DeformableMeshTileNetMessage>(NetMessageType.DEFORMABLE_MESH_TILE);
            if (isClient)
                _meshTileMessageId = _netService.RegisterClientMessageHandler<DeformableMeshTileNetMessage>(NetMessageType.DEFORMABLE_MESH_TILE, OnMeshTileReceived);

            _meshController = gameObject.AddComponent<DeformableMeshController>();
            if (isClient)
                _meshController.InitializeInClientMode(_container, new DeformableMeshLODFactory());
            else
                _meshController.InitializeInServerMode(_container, new DeformableMeshLODFactory());
            foreach (DeformableMeshZone zone in _meshController.DeformableMeshZones)
                _meshZones[zone.Id] = zone;

            _dumperSpawner = FindObjectOfType<CargoDumperSpawnerManager>();
            if (_dumperSpawner == null)
                _dumperSpawner = _container.InstantiateComponent<CargoDumperSpawnerManager>(gameObject);
            _dumperSpawner.Initialize(this, _vehicleService);

            if (!isClient && !_simMode.IsReplayMode())
                _vehicleService.SubscribeVehicleReady(CreateDumperPool);

            logger.Log(ServiceName, string.Format("{0} deformable zones, dumper prefab {1}", _meshZones.Count, _dumperPrefab != null ? _dumperPrefab.name : "none"));
            IsServiceReady = true;
            _onServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
            StopAllCoroutines();
            foreach (TSTrafficAI dumper in _usedDumpers)
                dumper.Pause();
        }

        public void FinalizeInScene()
        {
            StopAllCoroutines();
            if (_isVehiclePoolReady)
                _dumperSpawner.Dispose();
            if (_meshTileMessageId != null)
                _netService.UnRegisterClientMessageHandler(_meshTileMessageId);
            _meshTileMessageId = null;

            if (_meshController != null)
                _meshController.Dispose();
            _meshZones.Clear();

            foreach (TSTrafficAI dumper in _freeDumpers)
                Destroy(dumper.gameObject);
            foreach (TSTrafficAI dumper in _usedDumpers)
                Destroy(dumper.gameObject);
            _freeDumpers.Clear();
            _usedDumpers.Clear();
            _isVehiclePoolReady = false;
            IsServiceReady = false;
        }

        public ISceneryCargoManager GetCargoManager()
        {
            return _cargoManager;
        }

        public RemoteUnloadZone GetRemoteUnloadZone()
        {
            return _remoteUnloadZone;
        }

        public CargoDumperSpawnerManager GetCargoDumperSpawnerManager()
        {
            return _dumperSpawner;
        }

        private void CreateDumperPool()
        {
            if (_isVehiclePoolReady)
                return;
            if (_dumperPrefab == null)
            {
                logger.LogError(ServiceName, "No dumper prefab: no dumper will be called");
                return;
            }

            for (int i = 0; i < _dumperPoolSize; i++)
            {
                GameObject dumperObject = _container.InstantiatePrefab(_dumperPrefab);
                dumperObject.name = _dumperPrefab.name + "_" + i;
                dumperObject.transform.SetParent(transform);
                dumperObject.SetActive(false);
                TSTrafficAI dumper = dumperObject.GetComponent<TSTrafficAI>();
                if (dumper == null)
                {
                    logger.LogError(ServiceName, "The dumper prefab has no TSTrafficAI");
                    Destroy(dumperObject);
                    return;
                }
                _freeDumpers.Add(dumper);
            }

            _isVehiclePoolReady = true;
            StartCoroutine(ReturnArrivedDumpers());
            IsVehiclePoolReady?.Invoke();
        }

        public TSTrafficAI SpawnCargoDumper(int laneId)
        {
            TSMainManager trafficManager = FindObjectOfType<TSMainManager>();
            if (trafficManager == null || laneId < 0 || laneId >= trafficManager.lanes.Length || trafficManager.lanes[laneId].points.Length == 0)
            {
                logger.LogError(ServiceName, string.Format("No traffic lane {0} to place a dumper", laneId));
                return null;
            }
            if (_freeDumpers.Count == 0 && _usedDumpers.Count > 0)
                DisableDumper(_usedDumpers[0]);
            if (_freeDumpers.Count == 0)
                return null;

            TSTrafficAI dumper = _freeDumpers[0];
            _freeDumpers.RemoveAt(0);
            _usedDumpers.Add(dumper);

            TSLaneInfo lane = trafficManager.lanes[laneId];
            Transform dumperTransform = dumper.transform;
            dumperTransform.position = lane.points[0].point;
            if (lane.points.Length > 1)
                dumperTransform.rotation = Quaternion.LookRotation(lane.points[1].point - lane.points[0].point);

            TSNavigation navigation = dumper.GetComponent<TSNavigation>();
            if (navigation != null)
            {
                navigation.lanes = trafficManager.lanes;
                navigation.Initialize();
                navigation.currentLane = laneId;
                navigation.waypoints = lane.points;
                navigation.currentWaypoint = 0;
                navigation.travelingOnConector = false;
                navigation.AddOcupiedLane(laneId);
                navigation.GetLaneMaxSpeed();
            }
            dumper.lane = laneId;
            dumper.CarSpeed = 0f;

            dumper.gameObject.SetActive(true);
            dumper.InitializeMe();
            dumper.Pause();
            return dumper;
        }

        public void DisableDumper(TSTrafficAI dumper)
        {
            if (dumper == null)
                return;
            dumper.Enable(false);
            dumper.gameObject.SetActive(false);
            if (_usedDumpers.Remove(dumper))
                _freeDumpers.Add(dumper);
        }

        // A dumper sent away (not paused) that has stopped at the last point of its path goes back to the pool.
        private IEnumerator ReturnArrivedDumpers()
        {
            while (true)
            {
                yield return new WaitForSeconds(_dumperCheckRate);
                for (int i = _usedDumpers.Count - 1; i >= 0; i--)
                {
                    TSTrafficAI dumper = _usedDumpers[i];
                    TSNavigation navigation = dumper.GetComponent<TSNavigation>();
                    bool atPathEnd = navigation == null || navigation.waypoints == null
                        || navigation.currentWaypoint >= navigation.waypoints.Length - 1;
                    if (!dumper.paused && dumper.CarSpeed <= 0f && atPathEnd)
                        DisableDumper(dumper);
                }
            }
        }

        public void NotifyTileModified(int zoneId, int tileIndex)
        {
            float[] heights = ReadTileHeights(FindZone(zoneId), tileIndex);
            if (heights != null)
                TileModified?.Invoke(this, new TileModifiedEventArgs(zoneId, tileIndex, heights));
        }

        public void NetNotifyMeshTileModified(int zoneId, int tileIndex)
        {
            float[] heights = ReadTileHeights(FindZone(zoneId), tileIndex);
            if (heights != null)
                _netService.ClientSendMessageToServer(NetMessageType.DEFORMABLE_MESH_TILE, new DeformableMeshTileNetMessage(zoneId, tileIndex, heights));
        }

        private void OnMeshTileReceived(BaseNetMessage message)
        {
            DeformableMeshTileNetMessage tileMessage = message as DeformableMeshTileNetMessage;
            if (tileMessage == null)
                return;
            DeformableMeshZone zone = FindZone(tileMessage.zoneId);
            if (zone == null || zone.ArrayMesh == null || tileMessage.tileIndex < 0 || tileMessage.tileIndex >= zone.ArrayMesh.Length)
                return;
            zone.ArrayMesh[tileMessage.tileIndex].UpdateMeshByVertexArray(tileMessage.heights);
        }

        private DeformableMeshZone FindZone(int zoneId)
        {
            DeformableMeshZone zone;
            return _meshZones.TryGetValue(zoneId, out zone) ? zone : null;
        }

        /// <summary>The heights of a tile of a deformable zone, vertex by vertex, as its mesh holds them.</summary>
        internal static float[] ReadTileHeights(DeformableMeshZone zone, int tileIndex)
        {
            if (zone == null || zone.ArrayMesh == null || tileIndex < 0 || tileIndex >= zone.ArrayMesh.Length)
                return null;
            MeshFilter meshFilter = zone.ArrayMesh[tileIndex].getHighResMeshFilter();
            if (meshFilter == null || meshFilter.sharedMesh == null)
                return null;
            Vector3[] vertices = meshFilter.sharedMesh.vertices;
            float[] heights = new float[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
                heights[i] = vertices[i].y;
            return heights;
        }
    }
}
