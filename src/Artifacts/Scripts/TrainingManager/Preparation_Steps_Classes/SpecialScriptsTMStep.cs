/*
 * Attaches scripts that belong to the whole exercise rather than to a single placed object. User
 * vehicle scripts are compiled onto the scene service's SmartUserVehicle, and runtime scripts onto
 * its SmartExercise. Vehicle scripts are loaded before exercise scripts, and Update and
 * FinalizeInScene do nothing.
 */
using MojoSharp.Compilator;
using MojoSharp.IO;
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class SpecialScriptsTMStep : BaseTrainingManagerStep
{
    #region Public methods
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        LoadVehicleScripts(exerciseConfiguration);
        LoadExerciseScripts(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
    #endregion Public methods

    #region Private methods
    /// <summary>
    /// The SmartUserVehicle is read from the scene service once, and each script becomes a method
    /// under its MethodName, compiled from the file in the exercise folder.
    /// </summary>
    private void LoadVehicleScripts(IExerciseConfiguration exerciseConfiguration)
    {
        SmartUserVehicle smartUserVehicle = TmService.SmartUserVehicle;
        foreach (TrainingManager.TMScript script in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.UserVehicleScripts)
        {
            smartUserVehicle.AddMethod(script.MethodName, GetCompiledCode(script));
        }
    }

    /// <summary>
    /// Uses the same pattern for RuntimeScripts, which go onto the scene service's SmartExercise.
    /// </summary>
    private void LoadExerciseScripts(IExerciseConfiguration exerciseConfiguration)
    {
        SmartExercise smartExercise = TmService.SmartExercise;
        foreach (TrainingManager.TMScript script in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.RuntimeScripts)
        {
            smartExercise.AddMethod(script.MethodName, GetCompiledCode(script));
        }
    }
    #endregion Private methods
}
