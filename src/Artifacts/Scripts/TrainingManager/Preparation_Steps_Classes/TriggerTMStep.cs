/*
 * Creates one scene object per trigger from the scene service's trigger prefab. Each object gets
 * the trigger's name, position and rotation, and its box collider size is set from the trigger's
 * Size. Its scripts are compiled onto its SmartObject, a halo is set, and the object is added to
 * the scene service.
 */
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class TriggerTMStep : BaseTrainingManagerStep
{
    #region Properties
    [Inject] private IGameObjectCreationService goCreationService;
    #endregion Properties

    #region Public methods
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        CreateTriggers(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
    #endregion Public methods

    #region Private methods
    private void CreateTriggers(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (TMTrigger trigger in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Triggers)
        {
            GameObject obj = goCreationService.Create(TmService.Prefabs.TriggerPrefab);

            obj.name = trigger.Name;
            obj.transform.position = trigger.Position;
            obj.transform.eulerAngles = trigger.Angle;
            // The prefab must carry a BoxCollider; setting its size to trigger.Size makes the
            // collider volume match the authored extent.
            obj.GetComponent<BoxCollider>().size = trigger.Size;
            SmartObject so = obj.GetComponent<SmartObject>();
            foreach (TrainingManager.TMScript script in trigger.Scripts)
            {
                so.AddMethod(script.MethodName, GetCompiledCode(script));
            }
            (so as SmartTrigger).SetHalo(trigger.HaloType,  trigger.Size, trigger.Angle);
            TmService.AddSmartObject(so);
        }
    }
    #endregion Private methods
}
