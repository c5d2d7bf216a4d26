/*
 * Binds a spawn-point object in the scene to its TMSpawnPoint record, found by the integer id in
 * the third underscore-separated segment of the object's name. ModifySpawnPoint copies the name
 * field and the initial and enabled toggles into the record and pushes it to TMSpawnPointsManager,
 * and UpdateValues copies them back. The spawn point's own GameObject is moved, rotated and
 * destroyed. Showing a gizmo turns off raycasts on the icon canvas, and finishing a move or
 * rotation turns them back on.
 */
using cra;
using MojoSharp.SmartObjects;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SmartSpawnPoint))]
public class SpawnPointController : ItemController
{
    [Header("Spawnpoint")]
    [SerializeField]
    private Toggle initialToggle = null;

    [SerializeField]
    private Toggle enableToggle = null;

    [SerializeField]
    Canvas iconCanvas;

    [SerializeField]
    GraphicRaycaster iconCanvasRaycaster;

    private int _spId;
    private TMSpawnPoint _sp;

    #region Public Properties
    public TMSpawnPoint SpawnPoint
    {
        get { return _sp; }
    }
    #endregion

    #region 'ItemController' Methods 
    public override void InitItem()
    {
        // Obtain current spawnpoint from Training Manager.
        string[] splitNames = gameObject.name.Split('_');
        _spId = System.Convert.ToInt32(splitNames[2]);
        _sp = TMSpawnPointsManager.GetItem(_spId);

        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        // The icon canvas renders against the first Camera found under the main camera object held
        // by cameraService.
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.SpawnPoint, "");
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_sp.Scripts);
        TMSpawnPointsManager.DeleteItem(_spId);

        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _sp.Name;

        // Update without fire event.
        if (initialToggle.isOn != _sp.InitialSpawnPoint)
            initialToggle.isOn = _sp.InitialSpawnPoint;
        // The background is refreshed even when isOn already matched, so the sprite always agrees
        // with the toggle.
        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();

        if (enableToggle.isOn != _sp.Enabled)
            enableToggle.isOn = _sp.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }
    #endregion

    public void ModifySpawnPoint()
    {
        _sp.Name = internVariable.text;
        _sp.InitialSpawnPoint = initialToggle.isOn;
        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _sp.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        TMSpawnPointsManager.AddOrModify(_sp);
    }

    public void Restore(TMSpawnPoint sp)
    {
        _sp = sp;
        ReadScripts();
        // InitItem reloads _sp from TMSpawnPointsManager by the id in the object name, replacing
        // the instance just assigned, and sets the icon canvas camera again.
        InitItem(); // [Needed for Undo]
    }

    public override void SaveScripts() => mojoController.SaveScripts(_sp.Scripts, gameObject.name);

    public override void ReadScripts() => mojoController.ReadScripts(_sp.Scripts);

    public void SetName(string name)
    {
        // Like SetEnabled and SetIsInitial, this changes only the UI widget and skips it when
        // unassigned; _sp is not touched here.
        if (ObjectUtil.IsNotNull(internVariable))
            internVariable.text = name;
    }

    public void SetEnabled(bool enable)
    {
        if (ObjectUtil.IsNotNull(enableToggle))
            enableToggle.isOn = enable;
    }

    public void SetIsInitial(bool initial)
    {
        if (ObjectUtil.IsNotNull(initialToggle))
            initialToggle.isOn = initial;
    }

    public override void MoveItem()
    {
        _sp.Position = gameObject.transform.position;
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        // Only the yaw is kept: a rotation with Euler angles (10, 90, 5) is flattened to (0, 90,
        // 0) before it is stored in the record.
        Quaternion newAngle = Quaternion.Euler(0, gameObject.transform.rotation.eulerAngles.y, 0);
        gameObject.transform.rotation = newAngle;
        _sp.Angle = gameObject.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_sp.Scripts);

        string[] splitNames = gameObject.name.Split('_');
        // The id is parsed again from the name before the record and the scene object are removed
        // from the manager.
        _spId = System.Convert.ToInt32(splitNames[2]);

        TMSpawnPointsManager.DeleteItem(_spId);
        TMSpawnPointsManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        int _spId = TMSpawnPointsManager.AddOrModify(_sp);
        TMSpawnPointsManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        iconCanvasRaycaster.enabled = false;
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;
    }
}
