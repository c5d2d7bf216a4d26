/*
 * At scene initialization, declares each goal of the exercise as an objective on the scene
 * service. Update and FinalizeInScene do nothing.
 */
using TellaDor;
using TrainingManager;
using UnityEngine;

public class GoalsTMStep : BaseTrainingManagerStep
{
    #region Public methods
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        LoadGoals(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
    #endregion Public methods

    #region Private methods
    private void LoadGoals(IExerciseConfiguration exerciseConfiguration)
    {
        // A null Goals list returns early and declares nothing, as an empty list also does; the
        // other steps iterate their lists without this check.
        if (exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Goals == null) return;
        foreach (TMGoal goal in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Goals)
        {
            TmService.DeclareObjective(goal);
        }
    }
    #endregion Private methods
}
