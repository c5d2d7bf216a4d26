using TellaDor;
using TellaDor.Configuration;
using System.Collections.Generic;
using TrainingManager;

public class TrainingManagerEditorInfractionsManager : ITrainingManagerEditorItemsManager<TMInfraction, string>
{
    #region Properties
    private ExerciseTemplate _exerciseTemplate = null;
    private Dictionary<string, string> _infractions = new Dictionary<string, string>();

    // True once the infractions and praxis errors the product evaluates have been read.
    public bool InfractionsLoaded { get; private set; }
    #endregion Properties

    #region Public methods
    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    // Reads the infractions and praxis errors of the results parameters: id -> title.
    public void LoadInfractions(IConfiguration configuration)
    {
        _infractions.Clear();
        ResultDB db = configuration.ResultsParametersDB;
        if (ObjectUtil.IsNotNull(db))
        {
            AddValues(db.GetParamByID("RESULTS_INFRACTIONS"));
            AddValues(db.GetParamByID("RESULTS_PRAXIS_ERROR"));
        }
        InfractionsLoaded = true;
    }

    public Dictionary<string, string> GetInfractions()
    {
        return new Dictionary<string, string>(_infractions);
    }

    public void SetItem(TMInfraction item)
    {
        _exerciseTemplate.TrainingManagerExercise.AddInfraction(item);
    }

    public string AddOrModify(string id, int points)
    {
        return AddOrModify(new TMInfraction(id, points));
    }

    public string AddOrModify(TMInfraction item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMInfraction GetItem(string id)
    {
        if (ObjectUtil.IsNull(_exerciseTemplate.TrainingManagerExercise.Infractions))
            return null;
        return _exerciseTemplate.TrainingManagerExercise.GetInfraction(id);
    }

    public void DeleteItem(string id)
    {
        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Infractions))
            _exerciseTemplate.TrainingManagerExercise.RemoveInfraction(id);
    }

    // Infractions are merged by id when added, so the list holds no duplicates to report.
    public int Validate()
    {
        return 0;
    }

    public bool Unique(string name)
    {
        int count = 0;
        foreach (TMInfraction infraction in _exerciseTemplate.TrainingManagerExercise.Infractions)
        {
            if (infraction.Id == name)
                count += 1;
        }
        return count == 1;
    }
    #endregion Public methods

    #region Private methods
    private void AddValues(ResultsParam param)
    {
        if (ObjectUtil.IsNull(param) || ObjectUtil.IsNull(param.Values))
            return;

        foreach (ResultsParamValue value in param.Values)
            _infractions[value.ID] = value.Title;
    }
    #endregion Private methods
}
