using System.Collections.Generic;
using TellaDor.Services;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The Training-Manager editor's runtime menu (loaded from Resources "TMRuntimeMenu"): its buttons, its develop
/// panels (the exercise's global script panels and the other tool panels) and the item script panel state. While a
/// develop panel is open the editor's keyboard map and camera movement are off, and clicks on the scene are ignored.
/// </summary>
public class TMRuntimeMenu : MonoBehaviour
{
    // The exercise's global scripts: runtime (exercise) scripts and user vehicle scripts.
    [SerializeField] private MojoPanelController runtimeScriptsPanel;
    [SerializeField] private MojoPanelController userVehicleScriptsPanel;
    // Panels that take the keyboard and the mouse while open.
    [SerializeField] private List<GameObject> developPanels = new List<GameObject>();
    // Buttons usable only while no transform gizmo is in use.
    [SerializeField] private List<Selectable> menuButtons = new List<Selectable>();

    [Inject] private ITrainingManagerEditorGlobalService tmGlobalService;
    [Inject] private IInputMapService inputMapService;
    [Inject] private CameraEnableMovement cameraEnableMovement;
    [Inject] private DiContainer container;

    // True while the script panel of an item is open.
    public bool ItemPanelOpen { get; set; }

    // Puts the loaded exercise's global scripts in their panels.
    public void RestoreGlobalScripts()
    {
        if (tmGlobalService.Exercise == null)
            return;

        TmExercise exercise = tmGlobalService.Exercise.TrainingManagerExercise;
        if (runtimeScriptsPanel != null)
            runtimeScriptsPanel.ReadScripts(exercise.RuntimeScripts);
        if (userVehicleScriptsPanel != null)
            userVehicleScriptsPanel.ReadScripts(exercise.UserVehicleScripts);
    }

    public bool IsAnyDevelopPanelOpen()
    {
        if (ItemPanelOpen)
            return true;

        foreach (GameObject panel in developPanels)
        {
            if (panel != null && panel.activeInHierarchy)
                return true;
        }
        return false;
    }

    // The menu buttons are off while a gizmo is moving, rotating or scaling an item.
    public void CheckButtonInteraction()
    {
        bool interactable = !container.Resolve<ITrainingManagerEditorSceneService>().GizmoShowing;
        foreach (Selectable button in menuButtons)
        {
            if (button != null)
                button.interactable = interactable;
        }
    }

    // The editor's keyboard map and camera movement are on only while no develop panel is open.
    public void SetInputMaps()
    {
        bool enable = !IsAnyDevelopPanelOpen();
        inputMapService.SetKeyboardMapEnabled(enable);
        cameraEnableMovement.Fire(enable);
    }

    // Leaving the editor scene: every panel closed.
    public void Dispose()
    {
        ItemPanelOpen = false;
        foreach (GameObject panel in developPanels)
        {
            if (panel != null)
                panel.SetActive(false);
        }
    }
}
