using System.Collections.Generic;
using System.IO;
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using TellaDor.Services;
using TMPro;
using TrainingManager;
using UnityEngine;
using Zenject;

/// <summary>
/// Panel of MojoSharp script tabs of a Training-Manager item (or of the exercise's global scripts): one code tab per
/// scriptable method, named after the method. It checks the code of its tabs with the MojoSharp parse reporter,
/// writes the tabs to the exercise's scripts folder as the item's TMScript list and reads them back.
/// </summary>
public class MojoPanelController : MonoBehaviour
{
    // One code field per method; the field's object name is the method's name.
    [SerializeField]
    protected List<TMP_InputField> scriptTabs = new List<TMP_InputField>();

    [Inject]
    protected ITrainingManagerEditorGlobalService tmGlobalService;

    // Methods whose code failed the last validation.
    private readonly List<string> wrongScripts = new List<string>();

    // Checks the code of every tab and keeps the methods whose code does not parse.
    public void ValidateScriptsInTabs()
    {
        wrongScripts.Clear();
        foreach (TMP_InputField tab in scriptTabs)
        {
            if (tab == null || string.IsNullOrEmpty(tab.text))
                continue;

            List<ParseError> errors = ParseReporter.Report(tab.text).GetAllErrors();
            if (errors.Count == 0)
                continue;

            wrongScripts.Add(tab.name);
            foreach (ParseError error in errors)
                Debug.LogWarning(string.Format("Script {0} of {1}, line {2}: {3}", tab.name, gameObject.name, error.ErrorLine, error.ErrorText));
        }
    }

    public bool IsScriptsCodeOk()
    {
        ValidateScriptsInTabs();
        return wrongScripts.Count == 0;
    }

    // Writes each tab with code as <itemName>_<method>.ms in the exercise's scripts folder and lists it in scripts.
    public void SaveScripts(List<TMScript> scripts, string itemName)
    {
        string folder = ExerciseFolder();
        scripts.Clear();
        foreach (TMP_InputField tab in scriptTabs)
        {
            if (tab == null || string.IsNullOrEmpty(tab.text))
                continue;

            TMScript script = new TMScript
            {
                MethodName = tab.name,
                FileName = itemName + "_" + tab.name,
                Folder = folder
            };
            FileIO.WriteScript(tab.text, script.Folder, script.FileName);
            scripts.Add(script);
        }
    }

    // Fills the tabs with the code of the scripts, read from the exercise's scripts folder as the simulation reads them
    // (a tab with no script is left empty).
    public void ReadScripts(List<TMScript> scripts)
    {
        foreach (TMP_InputField tab in scriptTabs)
        {
            if (tab != null)
                tab.text = string.Empty;
        }

        if (scripts == null)
            return;

        string folder = ExerciseFolder();
        foreach (TMScript script in scripts)
        {
            TMP_InputField tab = scriptTabs.Find(t => t != null && t.name == script.MethodName);
            if (tab != null)
                tab.text = FileIO.ReadScript(folder, script.FileName);
        }
    }

    // Name of the folder of the exercise being edited, under StreamingAssets/TrainingManager.
    private string ExerciseFolder()
    {
        return Path.GetFileName(tmGlobalService.ExercisePath.TrimEnd('/', '\\'));
    }
}
