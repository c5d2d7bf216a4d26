/*
 * Base for placeable scene items that each own an options panel. After Zenject injection, the
 * panel's canvas is bound to the main camera. A click through TryToShowOptionsPanel does one of
 * two things. If an item is already selected, it places that item where a ray from the mouse hits.
 * Otherwise this item takes the panel, which is placed beside the cursor and filled by the
 * subclass's UpdateValues. Subclasses supply deletion, moving, rotating, value updates and script
 * persistence, while script checks go to the mojo panel.
 */
using Lean.Touch;
using System.Collections.Generic;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TMPro;
using MojoSharp.SmartObjects;
using TainingManager.Behaviours;
using TellaDor.Services.TrainingManager;
using UnityEngine.Events;
using TellaDor.Types;
using Valve.VR.InteractionSystem;
using TellaDor.Services.CameraService;

public abstract class ItemController : PanelController
{
    [SerializeField]
    protected TMP_InputField internVariable = null;

    [SerializeField]
    protected MojoPanelController mojoController;

    [SerializeField]
    protected RectTransform editSubpanel;

    protected IAWSCameraService cameraService;

    protected TMRuntimeMenu tmRuntimeMenu;

    IInputService inputService;

    /// <summary>
    /// Returns whatever is currently typed in the input field; nothing is cached.
    /// </summary>
    public string InternVariable
    {
        get { return internVariable.text; }
    }



    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IAWSCameraService cameraService, CameraEnableMovement cameraEnableMovement, TMRuntimeMenu tmRuntimeMenu, IInputService inputService)
    {
        this.cameraService = cameraService;
        this.inputService = inputService;
        _tmEditorGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        _cameraEnableMovement = cameraEnableMovement;
        this.tmRuntimeMenu = tmRuntimeMenu;

        // The canvas uses the first Camera found on the main camera object or its children.
        // CreateSelectedItem raycasts with the Camera on that object itself.
        SetCanvasCamera(cameraService.MainCamera.GetComponentInChildren<Camera>());
        _smartObject = GetComponent<SmartObject>();
    }

    #region Public methods & properties
    /// <summary>
    /// Compares this object with the one FindRootParent returns. When they differ, this object
    /// takes that object's world position and rotation; otherwise it stays where it is.
    /// </summary>
    public virtual void InitItem()
    {
        //if item is not the main element
        if (GameObjectUtils.FindRootParent(this.gameObject) != this.gameObject)
        {
            this.gameObject.transform.SetPositionAndRotation(GameObjectUtils.FindRootParent(this.gameObject).transform.position,
                GameObjectUtils.FindRootParent(this.gameObject).transform.rotation);
        }
    }

    public virtual void AddItemToXML()
    { }

    public virtual void DeleteItemFromXML()
    { }

    public virtual void ScaleItem()
    { }

    // Validate all itemController scripts
    public void Validate() => mojoController.ValidateScriptsInTabs();
    /// <summary>
    /// Delegates the check to the mojo panel, which holds the item's script tabs.
    /// </summary>
    public bool IsScriptsCodeOK() => mojoController.IsScriptsCodeOk();

    public abstract void DeleteItem();
    public abstract void DeleteAndDestroyItem();

    public abstract void MoveItem();

    public abstract void RotateItem();

    public virtual void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject);
    }

    public virtual void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject);
    }

    public abstract void UpdateValues();

    public abstract void SaveScripts();

    public abstract void ReadScripts();


    /// <summary>
    /// Queues each script's file name with the global service for removal. An empty list queues
    /// nothing, and repeated names are passed on unchanged.
    /// </summary>
    protected void AddScriptsToRemove(List<TMScript> tmScripts)
    {
        foreach (TMScript tmScript in tmScripts)
            _tmEditorGlobalService.AddScriptToRemove(tmScript.FileName);
    }



    public void TryToShowOptionsPanel()
    {
        // Clicks are ignored while any develop panel is open.
        if (tmRuntimeMenu.IsAnyDevelopPanelOpen())
        {
            return;
        }

        if (_tmSceneService.IsItemSelected())
        {
            // With an item already selected, the click places it, but not while a gizmo is
            // showing.
            if (!_tmSceneService.GizmoShowing)
            {
                CreateSelectedItem();
            }
        }
        else
        {
            // Registers this item as the panel's owner before the panel is shown.
            _tmSceneService.ItemOptionsPanel = this;
            ShowOptionsPanel();
        }
    }

    private void ShowOptionsPanel()
    {
        // The panel is positioned before it is enabled, then UpdateValues fills its fields.
        Vector3 newPanelPosition = CalculatePanelPosition(GetPanelTransform());
        GetPanelTransform().position = newPanelPosition;
        EnablePanel(true);
        UpdateValues();
        // The add-item panel is closed so it does not stay open alongside this options panel.
        if (_addItemController.PanelEnabled()) _addItemController.EnablePanelRecursively(false);
        SetKeyboardMapEnabled(false);
    }



    #endregion
    #region Private Methods
    private void CreateSelectedItem()
    {

        Camera cameraTMEditor = cameraService.MainCamera.GetComponent<Camera>();
        Ray ray = cameraTMEditor.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        //si no hemos clicado sobre gizmos
        QueryTriggerInteraction iObj = QueryTriggerInteraction.Collide;
        // The ray reaches at most 500 units against the default layers and can also hit trigger
        // colliders. A miss creates nothing.
        if (Physics.Raycast(ray, out hit, 500f, Physics.DefaultRaycastLayers, iObj))
        {
            _tmSceneService.CreateSelectedItem(hit.point);
        }
    }

    public bool MouseOverPanel()
    {
        // True when the mouse is inside either the main panel or the edit subpanel in screen
        // space.
        bool panelContainsPos = RectTransformUtility.RectangleContainsScreenPoint(
            GetPanelRectTransform(),
            Input.mousePosition
        );
        bool subpanelContainsPos = RectTransformUtility.RectangleContainsScreenPoint(
             editSubpanel,
             Input.mousePosition
         );

         return (panelContainsPos || subpanelContainsPos);
    }

    private Vector3 CalculatePanelPosition(Transform panelTransform)
    {
        Vector3 newPosition = Input.mousePosition;
        Rect rect = (panelTransform as RectTransform).rect;
        // The panel flips to stay on screen. For example, with a screen width of 1920, mouse x of
        // 1800 and panel width of 300: 2100 > 1920, so x becomes 1500. With mouse y of 100 and
        // height of 400: -300 < 0, so y becomes 500.
        if ((newPosition.x + rect.width) > Screen.width)
            newPosition.x -= rect.width;
        if ((newPosition.y - rect.height) < 0)
            newPosition.y += rect.height;

        return newPosition;
    }

    // Add Item. Set Sub Panel position over Panel..
    public void CalculateSubpanelPosition(RectTransform subpanel)
    {
        // Inactive subpanels are left where they are.
        if (subpanel.gameObject.activeSelf)
        {
            Vector3 refPanel = subpanel.parent.position;
            Rect rectPanel = GetPanelRectTransform().rect;
            // The subpanel is first placed just right of the panel, at local x equal to the panel
            // width and y of 0.
            subpanel.localPosition = new Vector3(rectPanel.width, 0f);
            Vector3 newPosition = (subpanel).localPosition;

            // For example, with a parent x of 1500, panel width of 300 and subpanel width of 250:
            // 2050 > 1920, so the subpanel moves to local x = -250, left of the panel.
            if ((refPanel.x + rectPanel.width + subpanel.rect.width) > Screen.width)
            {
                newPosition.x = -subpanel.rect.width;
            }

            if ((refPanel.y - subpanel.rect.height) < 0)
            {
                // If the subpanel would drop below the screen, y becomes subpanel height minus
                // parent height. For example, 200 - 400 gives -200.
                float tmPanelHeight = (subpanel.transform.parent as RectTransform).rect.height;
                newPosition.y = (subpanel).rect.height - tmPanelHeight;
            }
            subpanel.localPosition = newPosition;
        }
    }
    #endregion
}
