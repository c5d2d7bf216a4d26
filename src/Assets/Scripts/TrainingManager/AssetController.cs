/*
 * Binds one UI row of the training manager to a TMAsset record. The record is looked up by the
 * integer id in the third underscore-separated segment of the GameObject's name. Edits from the
 * row's name field and enable toggle are written into the record and pushed to TMAssetsManager.
 * Move, rotate and delete act on the row's parent or root object in the scene. InitItem must run
 * before the other members, since they dereference _asset.
 */
using cra;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;

public class AssetController : ItemController
{
    [Header("Asset")]
    [SerializeField]
    private Toggle enableToggle;

    /// <summary>
    /// Id parsed from the object name; for a name such as "x_y_12" it holds 12.
    /// </summary>
    private int _aId;

    private TMAsset _asset;

    #region Public Properties
    public TMAsset Asset
    {
        get { return _asset; }
    }
    #endregion

    #region 'ItemController' Methods 
    public override void InitItem()
    {
        // Obtain current asset from Training Manager.
        string[] splitNames = gameObject.name.Split('_');
        // Convert.ToInt32 throws on a non-numeric segment, and the indexing throws if the name has
        // fewer than three segments.
        _aId = System.Convert.ToInt32(splitNames[2]);
        _asset = TMAssetsManager.GetItem(_aId);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject.transform.parent.gameObject, TMItemType.Asset, _asset.Guid);
    }

    private void RemoveOutline()
    {
        GameObject root = gameObject.transform.root.gameObject;
        // Passing null as the event data clears the hover outline on the first OutlineTM found
        // under the root.
        root.GetComponentInChildren<OutlineTM>().OnPointerExit(null);
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_asset.Scripts);
        TMAssetsManager.DeleteItem(_aId);

        // The parent object is destroyed, not this one, matching the parent handed to DeleteItem.
        Destroy(gameObject.transform.parent.gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _asset.Name;
        enableToggle.isOn = _asset.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }
    #endregion

    public void ModifyAsset()
    {
        _asset.Name = internVariable.text;
        _asset.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        TMAssetsManager.AddOrModify(_asset);
    }

    public void Restore(TMAsset asset)
    {
        _asset = asset;
        ReadScripts();
        // InitItem reloads _asset from TMAssetsManager by the id in the object name, replacing the
        // instance just assigned.
        InitItem(); // [Needed for Undo]
    }

    public override void SaveScripts() => mojoController.SaveScripts(_asset.Scripts, gameObject.name);

    public override void ReadScripts() => mojoController.ReadScripts(_asset.Scripts);

    public override void MoveItem()
    {
        _asset.Position = gameObject.transform.parent.position;
    }

    public override void RotateItem()
    {
        _asset.Angle = gameObject.transform.parent.rotation.eulerAngles;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_asset.Scripts);

        string[] splitNames = gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(splitNames[2]);

        TMAssetsManager.DeleteItem(this._aId);
        TMAssetsManager.RemoveObject(gameObject.transform.root.gameObject);
        RemoveOutline();
    }

    public override void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject.transform.root.gameObject);
    }

    public override void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject.transform.root.gameObject);
    }



    public override void AddItemToXML()
    {
        TMAssetsManager.AddOrModify(_asset);

        TMAssetsManager.AddObject(gameObject.transform.root.gameObject);
    }
}
