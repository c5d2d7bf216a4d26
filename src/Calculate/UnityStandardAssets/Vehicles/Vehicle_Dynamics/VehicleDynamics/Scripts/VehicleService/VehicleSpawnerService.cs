// Respawns the user's vehicle by firing the spawn signals VehicleService listens to: at a given place, or at the spawn point
// (of the scene's spawn zones) nearest to the main vehicle.
using System.Linq;
using TellaDor.Signals;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services
{
    public class VehicleSpawnerService : AbstractService, IVehicleSpawnerService
    {
        private readonly SpawnRequestedSignalByTransform spawnByTransform;
        private readonly SpawnRequestedSignalByVectorQuaternion spawnByVectorQuaternion;
        private readonly IVehicleService vehicleService;
        private readonly IGUIService guiService;
        private RespawnManager respawnManager;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public VehicleSpawnerService(ServiceHelper serviceHelper,
            SpawnRequestedSignalByTransform spawnByTransform,
            SpawnRequestedSignalByVectorQuaternion spawnByVectorQuaternion,
            IVehicleService vehicleService, IGUIService guiService) : base(serviceHelper)
        {
            this.spawnByTransform = spawnByTransform;
            this.spawnByVectorQuaternion = spawnByVectorQuaternion;
            this.vehicleService = vehicleService;
            this.guiService = guiService;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }
            respawnManager = new RespawnManager(this, guiService);
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        public void FinalizeInScene()
        {
            respawnManager?.Finalize();
        }

        public void RequestSpawnAt(Vector3 position, Quaternion rotation)
        {
            spawnByVectorQuaternion.Fire(position, rotation);
        }

        public void SpawnToTheNearestPoint()
        {
            var main = vehicleService.MainVehicle;
            if (main == null || main.Transform == null) return;
            Vector3 from = main.Transform.position;
            var nearest = Object.FindObjectsOfType<SpawnZoneDescriptor>()
                .SelectMany(zone => zone.GetSpawnPoints())
                .Where(point => point != null)
                .OrderBy(point => (point.transform.position - from).sqrMagnitude)
                .FirstOrDefault();
            if (nearest != null)
                spawnByTransform.Fire(nearest.transform);
        }
    }
}
