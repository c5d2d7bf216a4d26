using TellaDor;
using System.Collections.Generic;
using TrainingManager;
using UnityEngine;

public class TrainingManagerEditorSpawnPointsManager : ITrainingManagerEditorItemsManager<TMSpawnPoint, int>
{
    #region Properties
    private List<GameObject> objectList = new List<GameObject>();
    private ExerciseTemplate _exerciseTemplate = null;
    #endregion Properties

    #region Public methods
    public void Init(ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMSpawnPoint item)
    {
        TMSpawnPoint spawnPoint = _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(item.Id);
        if (ObjectUtil.IsNotNull(spawnPoint))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifySpawnPoint(item, spawnPoint);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddSpawnPoint(item);
        }
    }

    public int AddOrModify(string name, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled)
    {
        TMSpawnPoint item = new TMSpawnPoint();
        item.Id = System.Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(name);
        item.Position = position;
        item.Angle = rotation;
        item.Enabled = enabled;
        item.InitialSpawnPoint = _exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count == 0;
        this.SetItem(item);
        return item.Id;
    }

    public int AddOrModify(TMSpawnPoint item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMSpawnPoint GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveSpawnPoint(id);
    }

    // The spawn point added last (the one at the start of the user's route) becomes the first and initial one.
    public void SwapLastToFirstAndSetAsInitial(Vector3 angle)
    {
        List<TMSpawnPoint> spawnPoints = _exerciseTemplate.TrainingManagerExercise.SpawnPoints;
        if (spawnPoints.Count == 0)
            return;

        TMSpawnPoint last = spawnPoints[spawnPoints.Count - 1];
        spawnPoints.RemoveAt(spawnPoints.Count - 1);
        spawnPoints.Insert(0, last);

        foreach (TMSpawnPoint spawnPoint in spawnPoints)
            spawnPoint.InitialSpawnPoint = false;
        last.InitialSpawnPoint = true;
        last.Angle = angle;
    }

    public int Validate()
    {
        foreach (TMSpawnPoint obj in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
        {
            if (!Unique(obj.Name))
                return 9;
        }

        if (!IsScriptsCodeOK())
            return 18;

        return 0;
    }

    public string FirstWrongItem()
    {
        foreach (GameObject o in objectList)
        {
            SpawnPointController ic = o.GetComponentInChildren<SpawnPointController>();
            if (!ic.IsScriptsCodeOK())
                return ic.SpawnPoint.Name;
        }
        return string.Empty;
    }

    public bool Unique(string name)
    {
        int count = 0;
        foreach (TMSpawnPoint spawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
        {
            if (spawnPoint.Name.Equals(name))
                count += 1;
        }

        return count == 1;
    }

    public void AddObject(GameObject gameObject)
    {
        objectList.Add(gameObject);
    }

    public void RemoveObject(GameObject gameObject)
    {
        objectList.Remove(gameObject);
    }

    public void SaveScripts()
    {
        foreach (GameObject o in objectList)
        {
            o.GetComponentInChildren<ItemController>().SaveScripts();
        }
    }
    #endregion Public methods

    #region Private methods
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

    private string GenerateName(string baseName)
    {
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count; i++)
        {
            string name = baseName + "_" + i;
            if (CanUseName(name))
                return name;
        }
        return baseName;
    }

    private bool CanUseName(string name)
    {
        foreach (TMSpawnPoint spawnPoint in _exerciseTemplate.TrainingManagerExercise.SpawnPoints)
        {
            if (spawnPoint.Name.Equals(name))
                return false;
        }
        return true;
    }
    #endregion Private methods
}
