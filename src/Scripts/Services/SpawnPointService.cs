using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Finds the spawn zones of the loaded scenery. The exercise's SPAWN_POINT parameter names a zone by its
    /// spawnPointIndex. Spawn points of a Training-Manager exercise are registered in a zone of their own.
    /// </summary>
    public class SpawnPointService : MonoService, ISpawnPointService
    {
        private const int TRAINING_MANAGER_ZONE_INDEX = -1;

        private List<SpawnZoneDescriptor> _zones = new List<SpawnZoneDescriptor>();
        private SpawnZoneDescriptor _trainingManagerZone;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _zones = FindObjectsOfType<SpawnZoneDescriptor>().OrderBy(zone => zone.spawnPointIndex).ToList();
            logger.Log(ServiceName, string.Format("{0} spawn zones found", _zones.Count));

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public SpawnPointDescriptor GetSpawnPointByIndex(int index)
        {
            SpawnZoneDescriptor zone = _zones.FirstOrDefault(z => z.spawnPointIndex == index);
            if (zone == null)
                return null;
            return zone.GetSpawnPoints().FirstOrDefault();
        }

        public void RegisterTrainingManagerSpawnPoint(TMSpawnPoint spawnPoint)
        {
            if (_trainingManagerZone == null)
            {
                _trainingManagerZone = new GameObject("TrainingManagerSpawnZone").AddComponent<SpawnZoneDescriptor>();
                _trainingManagerZone.spawnPointIndex = TRAINING_MANAGER_ZONE_INDEX;
                _trainingManagerZone.transform.SetParent(transform);
                _zones.Add(_trainingManagerZone);
            }

            var point = new GameObject(spawnPoint.Name).AddComponent<SpawnPointDescriptor>();
            point.transform.SetParent(_trainingManagerZone.transform);
            point.transform.position = spawnPoint.Position;
            point.transform.rotation = Quaternion.Euler(spawnPoint.Angle);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            if (_trainingManagerZone != null)
                Destroy(_trainingManagerZone.gameObject);
            _trainingManagerZone = null;
            _zones.Clear();
        }
    }
}
