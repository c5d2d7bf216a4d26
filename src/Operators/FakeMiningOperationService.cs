using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// The mining operations of the test scene: ready at once, with the scene's cargo manager (or a new one), a
    /// remote unload zone and an idle dumper spawner, but no pool of dumpers (IsVehiclePoolReady is never raised, so
    /// no dumper is called) and no network: modified tiles are only raised locally through TileModified.
    /// </summary>
    public class FakeMiningOperationService : IMiningOperationsService
    {
        [Inject] private DiContainer _container;
        [Inject] private INetworkMessageService _netService;

        private ServiceReady _onServiceReady;
        private ISceneryCargoManager _cargoManager;
        private RemoteUnloadZone _remoteUnloadZone;
        private CargoDumperSpawnerManager _dumperSpawner;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get { return true; } }

        // Ready from the start: a new subscriber is told at once.
        public event ServiceReady OnServiceReady
        {
            add
            {
                _onServiceReady += value;
                if (value != null) value(this);
            }
            remove { _onServiceReady -= value; }
        }

        public event ServiceInitializationFailed OnServiceFailed;
        public event Action IsVehiclePoolReady;
        public event EventHandler<MiningOperationsService.TileModifiedEventArgs> TileModified;

        public ISceneryCargoManager GetCargoManager()
        {
            if (_cargoManager == null)
            {
                _cargoManager = UnityEngine.Object.FindObjectOfType<SceneryCargoManager>();
                if (_cargoManager == null)
                    _cargoManager = _container.InstantiateComponent<SceneryCargoManager>(new GameObject("SceneryCargoManager"));
            }
            return _cargoManager;
        }

        public RemoteUnloadZone GetRemoteUnloadZone()
        {
            if (_remoteUnloadZone == null)
            {
                _remoteUnloadZone = _container.InstantiateComponent<RemoteUnloadZone>(new GameObject("RemoteUnloadZone"));
                _remoteUnloadZone.Initialize(_netService);
            }
            return _remoteUnloadZone;
        }

        public CargoDumperSpawnerManager GetCargoDumperSpawnerManager()
        {
            if (_dumperSpawner == null)
            {
                _dumperSpawner = UnityEngine.Object.FindObjectOfType<CargoDumperSpawnerManager>();
                if (_dumperSpawner == null)
                    _dumperSpawner = _container.InstantiateComponent<CargoDumperSpawnerManager>(new GameObject("CargoDumperSpawnerManager"));
            }
            return _dumperSpawner;
        }

        // No pool of dumpers in the test scene.
        public TSTrafficAI SpawnCargoDumper(int laneId)
        {
            return null;
        }

        public void DisableDumper(TSTrafficAI dumper)
        {
            if (dumper != null)
                dumper.gameObject.SetActive(false);
        }

        public void NotifyTileModified(int zoneId, int tileIndex)
        {
            foreach (DeformableMeshZone zone in UnityEngine.Object.FindObjectsOfType<DeformableMeshZone>())
            {
                if (zone.Id != zoneId)
                    continue;
                float[] heights = MiningOperationsService.ReadTileHeights(zone, tileIndex);
                if (heights != null)
                    TileModified?.Invoke(this, new MiningOperationsService.TileModifiedEventArgs(zoneId, tileIndex, heights));
                return;
            }
        }

        // No other station to tell in the test scene.
        public void NetNotifyMeshTileModified(int zoneId, int tileIndex)
        {
        }
    }
}
