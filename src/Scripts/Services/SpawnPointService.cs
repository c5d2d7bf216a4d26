using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Finds the spawn zones of the loaded scenery. The exercise's SPAWN_POINT parameter names a zone by its
    /// spawnPointIndex. Spawn points of a Training-Manager exercise are registered as transforms of their own.
    /// </summary>
    public class SpawnPointService : MonoService, ISpawnPointService
    {
        private List<SpawnZoneDescriptor> _zones = new List<SpawnZoneDescriptor>();
        private List<Transform> _trainingManagerSpawnPoints = new List<Transform>();

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, string.Format("Service {0} has been instanced twice", ServiceName));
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

        public Transform GetNearestSpawnPoint(Vector3 position)
        {
            IEnumerable<Transform> points = _zones.SelectMany(zone => zone.GetSpawnPoints()).Select(point => point.transform)
                .Concat(_trainingManagerSpawnPoints);
            return points.OrderBy(point => (point.position - position).sqrMagnitude).FirstOrDefault();
        }

        public void RegisterTrainingManagerSpawnPoint(TMSpawnPoint spawnPoint)
        {
            var point = new GameObject(spawnPoint.Name).transform;
            point.SetParent(transform);
            point.position = spawnPoint.Position;
            point.rotation = Quaternion.Euler(spawnPoint.Angle);
            _trainingManagerSpawnPoints.Add(point);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            foreach (Transform point in _trainingManagerSpawnPoints)
            {
                if (point != null)
                    Destroy(point.gameObject);
            }
            _trainingManagerSpawnPoints.Clear();
            _zones.Clear();
        }
    }
}
