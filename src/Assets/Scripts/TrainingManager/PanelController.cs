using MojoSharp.SmartObjects;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

/// <summary>
/// Base of the Training-Manager editor's floating panels (add item console, item options, assets menu, route
/// panels, locutions): shows and hides its panel and its sub-panels, places it on the editor's canvas camera and
/// turns the editor's keyboard/camera input off while the user types in a panel.
/// </summary>
public class PanelController : MonoBehaviour
{
    [SerializeField]
    protected GameObject panel;

    // Size of one button of the panel's menus.
    protected Vector2 buttonSize;

    // The editor's global service (the exercise being edited and its item managers).
    protected TrainingManagerEditorGlobalService _tmEditorGlobalService;
    [InjectOptional]
    protected CameraEnableMovement _cameraEnableMovement;
    protected SmartObject _smartObject;

    // Bound by the Training-Manager scene installer; optional so a panel also works outside the editor scene.
    [InjectOptional]
    protected ITrainingManagerEditorSceneService _tmSceneService;
    [InjectOptional]
    protected AddItemController _addItemController;
    [InjectOptional]
    protected TMRuntimeDialog _runtimeDialog;
    [InjectOptional]
    private IInputMapService _inputMapService;

    // The item managers of the exercise being edited.
    protected TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager => _tmEditorGlobalService.TMSpawnPointsManager;
    protected TrainingManagerEditorTriggersManager TMTriggersManager => _tmEditorGlobalService.TMTriggersManager;
    protected TrainingManagerEditorAssetsManager TMAssetsManager => _tmEditorGlobalService.TMAssetsManager;

    public void SetCanvasCamera(Camera camera)
    {
        foreach (Canvas canvas in GetComponentsInChildren<Canvas>(true))
            canvas.worldCamera = camera;
    }

    public Transform GetPanelTransform()
    {
        return panel.transform;
    }

    public RectTransform GetPanelRectTransform()
    {
        return panel.transform as RectTransform;
    }

    public bool PanelEnabled()
    {
        return panel != null && panel.activeSelf;
    }

    public void EnablePanel(bool enable)
    {
        if (panel != null)
            panel.SetActive(enable);
    }

    public void TogglePanel()
    {
        EnablePanel(!PanelEnabled());
    }

    // Shows or hides this panel and every panel below it.
    public void EnablePanelRecursively(bool enable)
    {
        foreach (PanelController controller in GetComponentsInChildren<PanelController>(true))
            controller.EnablePanel(enable);
    }

    // The editor's keyboard map (camera keys, undo/redo...) is off while a panel takes the keyboard.
    public void SetKeyboardMapEnabled(bool enable)
    {
        if (_inputMapService != null)
            _inputMapService.SetKeyboardMapEnabled(enable);
    }

    // Keyboard map and camera movement together.
    public void SetInputMapsEnabled(bool enable)
    {
        SetKeyboardMapEnabled(enable);
        if (_cameraEnableMovement != null)
            _cameraEnableMovement.Fire(enable);
    }
}
