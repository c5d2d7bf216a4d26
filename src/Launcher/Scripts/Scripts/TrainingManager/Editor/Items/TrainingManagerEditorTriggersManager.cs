/*
 * Editor-side manager for the triggers of an ExerciseTemplate. Init must run first because every
 * template operation reads the template stored there. AddOrModify creates a trigger with a random
 * id and a free name, and SetItem either replaces an existing trigger with the same id or adds a
 * new one. Validate checks name uniqueness across the template, then the scripts of the scene
 * objects registered through AddObject. That object list is separate from the template's triggers
 * and changes only through AddObject, RemoveObject and ClearObjectList.
 */
using TellaDor;
using TellaDor.Services;
using System.Collections.Generic;
using TrainingManager;
using UnityEngine;

public class TrainingManagerEditorTriggersManager : ITrainingManagerEditorItemsManager<TMTrigger, int>
{
    #region Properties
    /// <summary>
    /// Scene objects used by the script checks and by SaveScripts; it is not derived from the
    /// template's trigger list.
    /// </summary>
    private List<GameObject> objectList = new List<GameObject>();
    private ExerciseTemplate _exerciseTemplate = null;
    #endregion Properties

    #region Public methods
    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    /// <summary>
    /// Looks up the trigger by item.Id. If one is found, ModifyTrigger receives the new item and
    /// the existing one; otherwise the item is added as a new trigger.
    /// </summary>
    public void SetItem(TrainingManager.TMTrigger item)
    {
        TMTrigger trigger = _exerciseTemplate.TrainingManagerExercise.GetTrigger(item.Id);
        if (ObjectUtil.IsNotNull(trigger))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyTrigger(item, trigger);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddTrigger(item);
        }
    }

    public int AddOrModify(string name, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled = true, bool visible = true)
    {
        TrainingManager.TMTrigger item = new TrainingManager.TMTrigger();
        // The id is the 32-bit hash of a new Guid. If it equals an existing trigger's Id, SetItem
        // takes the modify path instead of adding.
        item.Id = System.Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(name);
        item.Position = position;
        item.Angle = rotation;
        item.Size = scale;
        item.Enabled = enabled;
        item.Visible = visible;
        item.HaloType = 0;
        this.SetItem(item);
        return item.Id;
    }

    /// <summary>
    /// Tries baseName_0 up to baseName_N, where N is the current trigger count, and returns the
    /// first name that is unused. N triggers can occupy at most N of the N+1 candidates, so one is
    /// free. For example, with Box_0 and Box_1 taken, N is 2 and the result is Box_2.
    /// </summary>
    private string GenerateName(string baseName)
    {
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Triggers.Count; i++)
        {
            string name = baseName + "_" + i;
            if (CanUseName(name))
                return name;
        }
        return baseName;
    }

    /// <summary>
    /// Uses string.Equals, an exact ordinal match, so names differing only in case count as
    /// different.
    /// </summary>
    private bool CanUseName(string name)
    {
        foreach (TMTrigger t in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (t.Name.Equals(name))
                return false;
        }
        return true;
    }

    public int AddOrModify(TMTrigger item)
    {
        SetItem(item);
        return item.Id;
    }

    public TrainingManager.TMTrigger GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetTrigger(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveTrigger(id);
    }

    /// <summary>
    /// Returns 0 when everything passes, 9 when some trigger name isn't unique and 18 when a
    /// registered object's scripts fail. Names are checked first, so duplicate names report 9 even
    /// if scripts also fail.
    /// </summary>
    public int Validate()
    {
        foreach (TrainingManager.TMTrigger obj in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (!Unique(obj.Name))
                return 9;
        }

        if (!IsScriptsCodeOK())
            return 18;
        
        return 0;
    }

    /// <summary>
    /// Each registered object needs an ItemController on itself or a child; the check stops at the
    /// first object whose scripts fail.
    /// </summary>
    private bool IsScriptsCodeOK()
    {
        foreach (GameObject o in objectList)
        {
            ItemController ic = o.GetComponentInChildren<ItemController>();
            if (!ic.IsScriptsCodeOK())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Searches for a TriggerController rather than an ItemController. Returns the name of the
    /// first trigger whose scripts fail, or string.Empty if none fails.
    /// </summary>
    public string FirstWrongItem()
    {
        foreach (GameObject o in objectList)
        {
            TriggerController ic = o.GetComponentInChildren<TriggerController>();
            if (!ic.IsScriptsCodeOK())
                return ic.Trigger.Name;
        }
        return string.Empty;
    }

    /// <summary>
    /// True only when exactly one trigger has this name. A name used by no trigger also returns
    /// false, and two triggers named A give a count of 2 and return false.
    /// </summary>
    public bool Unique(string name)
    {
        int count = 0;
        foreach (TrainingManager.TMTrigger trigger in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (trigger.Name.Equals(name))
                count += 1;
        }

        if (count != 1)
            return false;

        return true;
    }

    public void AddObject(GameObject gameObject)
    {
        objectList.Add(gameObject);
    }

    public void RemoveObject(GameObject gameObject)
    {
        objectList.Remove(gameObject);
    }

    public void ClearObjectList()
    {
        objectList.Clear();
    }

    /// <summary>
    /// Unlike the checks above, this uses GetComponent on the registered object itself rather than
    /// searching its children.
    /// </summary>
    public void SaveScripts()
    {
        foreach (GameObject o in objectList)
        {
            o.GetComponent<ItemController>().SaveScripts();
        }
    }

    #endregion Public methods
}
