/*
 * Base for context panels that edit a route through an IRouteEditor. Open hides the add-item
 * panel, registers this panel with the scene service, stores the editor and moves the panel to the
 * mouse. It then calls the subclass hooks CalculatePanelPositions and UpdatePanelValues, in that
 * order. Subclasses use RepositionMainAndPropertiesPanels to keep their panels on screen.
 * EditRoute and DeleteRoute raise onRouteModified after calling the editor.
 */
using RouteCreator;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public abstract class EditRoutePanelController : PanelController
{
    /// <summary>
    /// Unity writes serialized values after the constructor runs, so an inspector value for
    /// confirmDeletionText replaces this default.
    /// </summary>
    protected EditRoutePanelController()
    {
        buttonSize = new Vector2(195f, 28f);
        confirmDeletionText = "locutions_jm@no_permiso_borrar_vehiculo";
    }

    /// <summary>
    /// Only Open assigns this, so every handler that reads RouteEditor needs Open to have run
    /// first.
    /// </summary>
    protected RouteCreator.IRouteEditor RouteEditor { get; private set; }

    [SerializeField]
    protected GameObject propertiesPanel;

    [SerializeField]
    protected TextMeshProUGUI repetitionsButtonText;

    [SerializeField]
    protected UnityEvent onRouteModified;

    [SerializeField]
    protected string confirmDeletionText;

    /// <summary>
    /// Placing the panel at the mouse comes before CalculatePanelPositions, which reads that
    /// position. RouteEditor is assigned before UpdatePanelValues, which reads it.
    /// </summary>
    public void Open(IRouteEditor routeEditor)
    {
        if (_addItemController.PanelEnabled())
            _addItemController.EnablePanelRecursively(false);

        _tmSceneService.ItemOptionsPanel = this; 

        RouteEditor = routeEditor;
        // Position in mouse position
        GetPanelTransform().position = Input.mousePosition;
        CalculatePanelPositions();
        UpdatePanelValues();
    }

    public void EditRoute()
    {
        RouteEditor.Edit();
        NotifyRouteModified();
    }

    public void DeleteRoute()
    {
        RouteEditor.Delete();
        NotifyRouteModified();
    }

  
    /// <summary>
    /// DeleteRoute and the dialog's Close are passed as the two callbacks, so this path deletes
    /// only through the dialog.
    /// </summary>
    public void ShowConfirmPopup()
    {
        _runtimeDialog.ShowDialog("hud_not_available_title", confirmDeletionText, "", DeleteRoute,
            _runtimeDialog.Close);
    }  

    /// <summary>
    /// The panel position is treated as its top-left corner. For example, with a screen 1920 wide,
    /// a panel at x=1700 and widths of 195 for the main panel, the properties panel and
    /// buttonSize.x, the main panel stays in place because 1700+195 is not past 1920. The
    /// properties panel flips to the left because 1700+195+195+195=2285 is past 1920. The returned
    /// x is then -195 instead of +195.
    /// </summary>
    protected Vector3 RepositionMainAndPropertiesPanels()
    {
        Vector3 mainPosition = GetPanelTransform().position;
        Rect mainRect = GetPanelRectTransform().rect;

        // Main Position
        if (mainPosition.x + mainRect.width > Screen.width)
            mainPosition.x -= mainRect.width;
        // Screen y grows upward, so a bottom edge below 0 means the panel is cut off at the bottom
        // of the screen and is moved up by its height.
        if (mainPosition.y - mainRect.height < 0)
            mainPosition.y += mainRect.height;

        GetPanelTransform().position = mainPosition;
        // Properties Position
        propertiesPanel.transform.localPosition = new Vector2(mainRect.width, 0); // +(+button,-button)
        Vector3 propertiesPosition = propertiesPanel.transform.position; // Global
        Vector3 propertiesLocalPosition = propertiesPanel.transform.localPosition; // Local
        Rect propertiesRect = (propertiesPanel.transform as RectTransform).rect;
        Vector3 propertiesOffset = new Vector3(propertiesRect.width, 0);
        if (mainPosition.x + mainRect.width + propertiesRect.width + buttonSize.x > Screen.width)
        {
            propertiesLocalPosition.x = -propertiesRect.width;
            propertiesOffset.x = -mainRect.width;
        }
        propertiesPanel.transform.localPosition = propertiesLocalPosition;

        // Subclasses use this as the local position of their secondary panels so that those panels
        // follow the side the properties panel took.
        return propertiesOffset; // Offset of the properties panel to update the rest of panels
    }

    /// <summary>
    /// Listeners are wired in the inspector.
    /// </summary>
    protected void NotifyRouteModified()
    {
        if (onRouteModified != null)
            onRouteModified.Invoke();
    }

    protected abstract void CalculatePanelPositions();

    protected abstract void UpdatePanelValues();
}
