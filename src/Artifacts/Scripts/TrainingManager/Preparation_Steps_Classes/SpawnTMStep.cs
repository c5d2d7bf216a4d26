/*
 * At scene initialization, asks the vehicle spawner to spawn the vehicle once, at the first spawn
 * point marked as initial.
 */
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class SpawnTMStep : BaseTrainingManagerStep
{
    #region Properties
    [Inject] private IVehicleSpawnerService vehicleSpawner;
    #endregion Properties

    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        SpawnVehicle(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    #region Private methods
    /// <summary>
    /// Spawn points are scanned in list order and the break stops at the first one with
    /// InitialSpawnPoint set, so later flagged points are ignored. If none is flagged, no spawn is
    /// requested. The stored Euler angles are turned into a Quaternion for the request.
    /// </summary>
    private void SpawnVehicle(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (TMSpawnPoint spawnpoint in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.SpawnPoints)
        {
            if (spawnpoint.InitialSpawnPoint)
            {
                vehicleSpawner.RequestSpawnAt(spawnpoint.Position, Quaternion.Euler(spawnpoint.Angle));
                break;
            }
        }
    }
    #endregion Private methods
}
