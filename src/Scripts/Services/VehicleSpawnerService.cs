using System;
using System.Collections.Generic;
using TellaDor.Log;
using TellaDor.Signals;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Asks the vehicle service, through the spawn signals, to place the user vehicle. When the scene starts it uses
    /// the spawn point that the exercise's SPAWN_POINT parameter names (1 when not given); a Training-Manager exercise
    /// with spawn points places the vehicle itself.
    /// </summary>
    public class VehicleSpawnerService : IVehicleSpawnerService
    {
        private const string SPAWN_POINT_KEY = "SPAWN_POINT";
        private const string DEFAULT_SPAWN_POINT = "1";

        [Inject] private ISpawnPointService _spawnPointService;
        [Inject] private IVehicleService _vehicleService;
        [Inject] private IContextService _contextService;
        [Inject] private SpawnRequestedSignalByTransform _spawnByTransform;
        [Inject] private SpawnRequestedSignalByVectorQuaternion _spawnByPosition;

        private readonly IExtendedLogger logger = LogManager.Instance.GetLogger();

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            var tmExercise = exerciseConfiguration.TrainingManagerExercise;
            if (tmExercise != null && tmExercise.SpawnPoints != null && tmExercise.SpawnPoints.Count > 0)
            {
                Ready();
                return;
            }

            string value;
            Dictionary<string, string> parameters = _contextService.OriginalExerciseParameteres;
            if (parameters == null || !parameters.TryGetValue(SPAWN_POINT_KEY, out value))
                value = DEFAULT_SPAWN_POINT;

            int index;
            SpawnPointDescriptor spawnPoint = int.TryParse(value, out index) ? _spawnPointService.GetSpawnPointByIndex(index) : null;
            if (spawnPoint == null)
            {
                OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_SPAWN, ErrorCodes.CODE_SPAWN_POINT_NOT_FOUND,
                    string.Format("Spawn point [{0}] not found", value));
                return;
            }

            _vehicleService.OnCompletedSpawn += OnFirstSpawnCompleted;
            _spawnByTransform.Fire(spawnPoint.transform);
        }

        public void RequestSpawnAt(Vector3 position, Quaternion rotation)
        {
            _spawnByPosition.Fire(position, rotation);
        }

        public void SpawnToTheNearestPoint()
        {
            Transform point = _spawnPointService.GetNearestSpawnPoint(_vehicleService.MainVehicle.Transform.position);
            if (point == null)
            {
                logger.LogWarning(ServiceName, "No spawn point to respawn the vehicle at");
                return;
            }
            _spawnByTransform.Fire(point);
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            _vehicleService.OnCompletedSpawn -= OnFirstSpawnCompleted;
        }

        private void OnFirstSpawnCompleted()
        {
            _vehicleService.OnCompletedSpawn -= OnFirstSpawnCompleted;
            Ready();
        }

        private void Ready()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
