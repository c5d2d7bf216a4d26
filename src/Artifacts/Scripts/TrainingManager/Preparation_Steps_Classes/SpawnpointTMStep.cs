/*
 * Handles the exercise's spawn points in two passes: first it registers every one with the spawn
 * point service, then it creates a scene object for each from the scene service's spawn point
 * prefab. Each object gets the point's name, position and rotation, and its compiled scripts are
 * attached to the object's SmartObject, which is then added to the scene service. GetOrder returns
 * -1 rather than the base default of 0.
 */
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class SpawnpointTMStep : BaseTrainingManagerStep
{
    #region Properties
    [Inject] private ISpawnPointService spawnPoints;
    [Inject] private IGameObjectCreationService goCreationService;
    #endregion Properties

    #region Public methods
    /// <summary>
    /// The only order value shown that differs from the default of 0.
    /// </summary>
    public override int GetOrder()
    {
        return -1;
    }
    /// <summary>
    /// Register covers the whole list before Create builds any object, so the spawn point service
    /// knows every point before the first spawn point object exists.
    /// </summary>
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        Register(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise);
        Create(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise);
    }
    #endregion Public methods

    #region Private methods
    private void Register(TmExercise trainingManagerExercise)
    {
        foreach (TMSpawnPoint spawnpoint in trainingManagerExercise.SpawnPoints)
        {
            spawnPoints.RegisterTrainingManagerSpawnPoint(spawnpoint);
        }
    }

    private void Create(TmExercise trainingManagerExercise)
    {
        foreach (TMSpawnPoint spawnpoint in trainingManagerExercise.SpawnPoints)
        {
            // Every spawn point uses the same prefab from the scene service, which must carry a
            // SmartObject component.
            GameObject obj = goCreationService.Create(TmService.Prefabs.SpawnPointPrefab);

            obj.name = spawnpoint.Name;
            obj.transform.position = spawnpoint.Position;
            obj.transform.eulerAngles = spawnpoint.Angle;
            SmartObject so = obj.GetComponent<SmartObject>();
            foreach (TrainingManager.TMScript script in spawnpoint.Scripts)
            {
                so.AddMethod(script.MethodName, GetCompiledCode(script));
            }

            // GetComponent is called again here and returns the same component already held in so.
            TmService.AddSmartObject(obj.GetComponent<SmartObject>());
        }
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
    #endregion Private methods
}
