/*
 * Editor-side manager for the exercise's user vehicle scripts, working on the list held by the
 * template given to Init. AddOrModify appends a script through AddWithCheck and returns its file
 * name as the key. GetItems exposes the list itself, and Validate parses every listed file and
 * reports the first one with errors.
 */
using MojoSharp.Parseator.Report;
using TellaDor;
using System.Collections.Generic;
using TrainingManager;

public class TrainingManagerEditorUserVehicleScriptsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMScript, string>
{
    #region Properties
    private ExerciseTemplate _exerciseTemplate = null;
    #endregion Properties

    #region Public methods
    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMScript item)
    {
    }

    public string AddOrModify(TMScript item)
    {
        // AddWithCheck decides whether the item is added; either way the file name is returned as
        // the item's key.
        _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts.AddWithCheck(item);
        return item.FileName;
    }

    public TMScript GetItem(string filename)
    {
        return null;
    }

    public List<TMScript> GetItems()
    {
        return _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts;
    }

    public void DeleteItem(string filename)
    {
    }

    /// <summary>
    /// Reads each script from its own Folder and runs the parse reporter on it. The first script
    /// with any parse error returns 16; otherwise, including for an empty list, the result is 0.
    /// </summary>
    public int Validate()
    {
        foreach (TrainingManager.TMScript script in _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts)
        {
            string contents = MojoSharp.IO.FileIO.ReadScript(script.Folder, script.FileName);
            var report = ParseReporter.Report(contents);
            List<ParseError> errors = report.GetAllErrors();

            if (errors.Count > 0)
                return 16;
        }

        return 0;
    }

    public bool Unique(string name)
    {
        return true;
    }

    #endregion Public methods
}
