using TellaDor;
using System.Collections.Generic;
using TrainingManager;
using UnityEngine;

public class TrainingManagerEditorAssetsManager : ITrainingManagerEditorItemsManager<TMAsset, int>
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

    public void SetItem(TMAsset item)
    {
        TMAsset asset = _exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id);
        if (ObjectUtil.IsNotNull(asset))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyAsset(item, asset);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddAsset(item);
        }
    }

    public int AddOrModify(string prefab, string guid, Vector3 position, Vector3 rotation, Vector3 scale)
    {
        TMAsset item = new TMAsset();
        item.Id = System.Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(prefab);
        item.Prefab = prefab;
        item.Guid = guid;
        item.Position = position;
        item.Angle = rotation;
        item.Size = scale;
        item.Enabled = true;
        this.SetItem(item);
        return item.Id;
    }

    public int AddOrModify(TMAsset item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMAsset GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetAsset(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveAsset(id);
    }

    public int Validate()
    {
        foreach (TMAsset obj in _exerciseTemplate.TrainingManagerExercise.Assets)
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
            AssetController ic = o.GetComponentInChildren<AssetController>();
            if (!ic.IsScriptsCodeOK())
                return ic.Asset.Name;
        }
        return string.Empty;
    }

    public bool Unique(string name)
    {
        int count = 0;
        foreach (TMAsset asset in _exerciseTemplate.TrainingManagerExercise.Assets)
        {
            if (asset.Name.Equals(name))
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
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Assets.Count; i++)
        {
            string name = baseName + "_" + i;
            if (CanUseName(name))
                return name;
        }
        return baseName;
    }

    private bool CanUseName(string name)
    {
        foreach (TMAsset asset in _exerciseTemplate.TrainingManagerExercise.Assets)
        {
            if (asset.Name.Equals(name))
                return false;
        }
        return true;
    }
    #endregion Private methods
}
