using System;

namespace TellaDor.Services
{
    /// <summary>
    /// The mining operations of a scene: its cargo manager and remote unload zone, the dumper trucks called to the
    /// loading lanes (a pool of traffic dumpers) and the tiles of the deformable ground modified while digging.
    /// </summary>
    public interface IMiningOperationsService : IService
    {
        /// <summary>Raised once the pool of dumpers is built and the main vehicle is in the scene.</summary>
        event Action IsVehiclePoolReady;

        /// <summary>Raised with the new heights of a deformable ground tile that has been modified.</summary>
        event EventHandler<MiningOperationsService.TileModifiedEventArgs> TileModified;

        ISceneryCargoManager GetCargoManager();
        RemoteUnloadZone GetRemoteUnloadZone();
        CargoDumperSpawnerManager GetCargoDumperSpawnerManager();

        /// <summary>Takes a dumper from the pool and places it, paused, at the start of the given traffic lane.</summary>
        TSTrafficAI SpawnCargoDumper(int laneId);

        /// <summary>Sends a dumper back to the pool.</summary>
        void DisableDumper(TSTrafficAI dumper);

        void NotifyTileModified(int zoneId, int tileIndex);
        void NetNotifyMeshTileModified(int zoneId, int tileIndex);
    }
}
