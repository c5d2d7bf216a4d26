/*
 * Binds a trigger object in the scene to its TMTrigger record, found by the integer id in the
 * third underscore-separated segment of the object's name. It also keeps a child halo mesh in step
 * with that record: HaloType picks the prefab from Halos, Angle and Size set its local rotation
 * and scale, and Visible sets its opacity. The single-field setters each write one field and push
 * the record to TMTriggersManager; ModifyTrigger writes all of them. Move and rotate act on the
 * trigger's own object, while scaling acts on the halo alone.
 */
using cra;
using System.Collections.Generic;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TriggerController : ItemController
{
    [SerializeField]
    [Header("Trigger")]
    private List<GameObject> Halos = new List<GameObject>();

    [SerializeField]
    private TMP_Dropdown haloTypeDropdown = null;

    [SerializeField]
    private Toggle enableToggle = null;

    [SerializeField]
    private Toggle visibleToggle = null;

    [SerializeField]
    Canvas iconCanvas;

    [SerializeField]
    GraphicRaycaster iconCanvasRaycaster;

    private int _trId;
    private TMTrigger _tr;
    private GameObject _halo;
    /// <summary>
    /// Alpha given to the halo material when the trigger is not visible, so the halo stays faintly
    /// shown instead of vanishing.
    /// </summary>
    private const float _invisibleHaloAlpha = .25f;

    #region Public Properties
    public TMTrigger Trigger
    {
        get { return _tr; }
    }
    #endregion

    #region 'ItemController' Methods 
    public override void InitItem()
    {
        // Obtain current trigger from Training Manager.
        string[] splitNames = gameObject.name.Split('_');
        _trId = System.Convert.ToInt32(splitNames[2]);
        _tr = TMTriggersManager.GetItem(_trId);

        AddOrModifyHalo();
        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.Trigger, "");
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_tr.Scripts);
        TMTriggersManager.DeleteItem(_trId);

        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        // With no record loaded, the widgets keep their current values.
        if (ObjectUtil.IsNotNull(_tr))
        {
            internVariable.text = _tr.Name;

            enableToggle.isOn = _tr.Enabled;
            enableToggle.GetComponent<ItemToggleController>().ChangeBackground();

            visibleToggle.isOn = _tr.Visible;
            visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();

            haloTypeDropdown.value = _tr.HaloType;
        }
    }
    #endregion

    public void SetName()
    {
        _tr.Name = internVariable.text;
        TMTriggersManager.AddOrModify(_tr);
    }

    public void SetEnabled()
    {
        _tr.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        TMTriggersManager.AddOrModify(_tr);
    }

    public void SetVisible()
    {
        _tr.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        // The halo is rebuilt so its opacity follows the new Visible value before the record is
        // saved.
        AddOrModifyHalo();
        TMTriggersManager.AddOrModify(_tr);
    }

    public void SetHalo()
    {
        _tr.HaloType = haloTypeDropdown.value;
        // A new halo type means a different prefab, so the old halo is replaced.
        AddOrModifyHalo();
        TMTriggersManager.AddOrModify(_tr);
    }

    public void ModifyTrigger()
    {
        _tr.Name = internVariable.text;
        _tr.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tr.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tr.HaloType = haloTypeDropdown.value;
        TMTriggersManager.AddOrModify(_tr);
        AddOrModifyHalo();
    }

    public void Restore(TMTrigger trigger)
    {
        _tr = trigger;
        AddOrModifyHalo();
        ReadScripts();
        // InitItem reloads _tr from TMTriggersManager by the id in the object name and builds the
        // halo again from that record, replacing the one built just above.
        InitItem(); // [Needed for Undo]
    }

    public override void SaveScripts() => mojoController.SaveScripts(_tr.Scripts, gameObject.name);

    public override void ReadScripts() => mojoController.ReadScripts(_tr.Scripts);

    public void AddOrModifyHalo()
    {
        // The previous halo is found by its fixed name and destroyed; Unity removes it at the end
        // of the frame.
        Transform haloInstance = gameObject.transform.Find(NameTemplates.tm_string_halo);
        if (ObjectUtil.IsNotNull(haloInstance)) Destroy(haloInstance.gameObject);

        _halo = Instantiate(Halos[_tr.HaloType]);
        _halo.name = NameTemplates.tm_string_halo;
        _halo.transform.SetParent(gameObject.transform);
        _halo.transform.localPosition = Vector3.zero;
        // The halo is centred on the trigger, and its local rotation and scale come from the
        // record's Angle and Size.
        _halo.transform.localRotation = Quaternion.Euler(_tr.Angle);
        _halo.transform.localScale = _tr.Size;
        MeshRenderer existingRenderer = _halo.GetComponentInChildren<MeshRenderer>();
        if (ObjectUtil.IsNotNull(existingRenderer))
        {
            // Reading material gives this renderer its own material instance, so only this halo's
            // colour changes. For example, with Visible false a colour (1, 0, 0, 1) becomes (1, 0,
            // 0, 0.25).
            Color color = existingRenderer.material.color;
            color.a = _tr.Visible ? 1 : _invisibleHaloAlpha;
            existingRenderer.material.color = color;
        }
    }

    public override void MoveItem()
    {
        GameObject item = gameObject.transform.gameObject;
        _tr.Position = item.transform.position;
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        GameObject item = gameObject.transform.gameObject;
        float x = item.transform.rotation.x;
        float y = item.transform.rotation.y;
        float z = item.transform.rotation.z;

        // Stores the object's world rotation as Euler angles, then re-enables the icon raycasts
        // turned off by ShowRotationGizmo.
        _tr.Angle = item.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    public override void ScaleItem()
    {
        // The halo's local scale is read because ShowScaleGizmo attaches the scale gizmo to the
        // halo, not to the trigger. With no halo built, nothing is stored.
        if (ObjectUtil.IsNotNull(_halo))
        {
            float x = _halo.transform.localScale.x;
            float y = _halo.transform.localScale.y;
            float z = _halo.transform.localScale.z;

            _tr.Size = new Vector3(x, y, z);
            iconCanvasRaycaster.enabled = true;
        }
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_tr.Scripts);

        string[] splitNames = gameObject.name.Split('_');
        _trId = System.Convert.ToInt32(splitNames[2]);

        TMTriggersManager.DeleteItem(_trId);
        TMTriggersManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        TMTriggersManager.AddOrModify(_tr);
        TMTriggersManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        // Icon raycasts stay off while the gizmo is shown; MoveItem and RotateItem turn them back
        // on.
        iconCanvasRaycaster.enabled = false;
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;
        
    }

    public void ShowScaleGizmo()
    {
        // Without a halo there is nothing to scale, so neither the gizmo nor the raycast change
        // happens.
        if (ObjectUtil.IsNotNull(_halo))
        {
            _tmSceneService.ShowScaleGizmo(_halo);
            iconCanvasRaycaster.enabled = false;
        }
    }

}
