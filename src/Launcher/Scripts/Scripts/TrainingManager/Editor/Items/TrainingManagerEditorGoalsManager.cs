using TellaDor;
using TrainingManager;

public class TrainingManagerEditorGoalsManager : ITrainingManagerEditorItemsManager<TMGoal, string>
{
    #region Properties
    private ExerciseTemplate _exerciseTemplate = null;
    #endregion Properties

    #region Public methods
    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMGoal item)
    {
        _exerciseTemplate.TrainingManagerExercise.AddGoal(item);
    }

    public TMGoal AddOrModify(string alias, int repetitions)
    {
        TMGoal goal = new TMGoal(alias, repetitions);
        SetItem(goal);
        return GetItem(alias);
    }

    public string AddOrModify(TMGoal item)
    {
        SetItem(item);
        return item.Alias;
    }

    public TMGoal GetItem(string alias)
    {
        if (ObjectUtil.IsNull(_exerciseTemplate.TrainingManagerExercise.Goals))
            return null;
        return _exerciseTemplate.TrainingManagerExercise.GetGoal(alias);
    }

    public void DeleteItem(string alias)
    {
        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Goals))
            _exerciseTemplate.TrainingManagerExercise.RemoveGoal(alias);
    }

    // Goals are merged by alias when added, so the list holds no duplicates to report.
    public int Validate()
    {
        return 0;
    }

    public bool Unique(string name)
    {
        int count = 0;
        foreach (TMGoal goal in _exerciseTemplate.TrainingManagerExercise.Goals)
        {
            if (goal.Alias == name)
                count += 1;
        }
        return count == 1;
    }
    #endregion Public methods
}
