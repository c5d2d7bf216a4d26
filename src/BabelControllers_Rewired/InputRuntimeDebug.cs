/*
 * Draws an input debug overlay for one Rewired player whose name, like the IInputService, is
 * injected by Zenject. Start fetches the player, hooks a button action that toggles
 * drawInputDebug, collects axis and button actions, resolves idsAlwaysTrue into actions and lays
 * out the window rectangles side by side. Update forces those actions to true every frame through
 * OnGUIControllerForRewired. DrawWindow and DrawInput list actions filtered by a search string,
 * color active ones green and, in set mode, push the shown values back through
 * OnGUIControllerForRewired.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using System.Linq;
using System;

public class InputRuntimeDebug : MonoBehaviour
{
    public bool drawInputDebug = false;
    public Rect axisScreen = new Rect(100, 300, 500, 500);
    /// <summary>
    /// Start overwrites only x, y and width; this height is kept.
    /// </summary>
    private Rect buttonsScreen = new Rect(100, 300, 500, 500);
    private Rect gridScreen = new Rect(100, 300, 500, 200);
    private Vector2 scrollPositionAxis = Vector2.zero;
    private Vector2 scrollPositionButtons = Vector2.zero;
    bool setValues = false;
    public string showWindowActionName = "InputDebug";
    
    private enum SelectionGrid { Rewired, InputService}
    /// <summary>
    /// Selects whether GetAxis and GetButton read from the Rewired player or the input service.
    /// </summary>
    SelectionGrid selectionGrid = SelectionGrid.Rewired;

    private Rewired.Player player;

    private List<Rewired.InputAction> axis;
    private List<Rewired.InputAction> buttons;

    [Inject(Id = "InputPlayerName")]
    private string inputPlayerName;

    [Inject]
    private IInputService inputService;

    [Rewired.ActionIdProperty(typeof(RewiredActions))]
    public List<int> idsAlwaysTrue;
    public List<Rewired.InputAction> actionsAlwaysTrue;

    string axisSearch;
    string buttonSearch;

    void Start()
    {
        axisSearch = string.Empty;
        buttonSearch = string.Empty;
        // inputPlayerName must already be injected when Start runs.
        player = Rewired.ReInput.players.GetPlayer(inputPlayerName);
        player.AddInputEventDelegate(ShowWindow, Rewired.UpdateLoopType.Update, Rewired.InputActionEventType.ButtonJustPressed, showWindowActionName);
        axis = GetActionsByType(Rewired.InputActionType.Axis);
        buttons = GetActionsByType(Rewired.InputActionType.Button);
        // Must follow the buttons list above, which FindById searches.
        GetButtonsToTrue();

        // With axisScreen at (100, 300, 500, 500), buttonsScreen gets x 620, y 300, width 500;
        // gridScreen then gets x 1140, y 300, width 500 and keeps height 200.
        CalculateRectAtTheRight(axisScreen, ref buttonsScreen, 20);
        CalculateRectAtTheRight(buttonsScreen, ref gridScreen, 20);
    }

    private void CalculateRectAtTheRight(Rect original, ref Rect target, float horizontalOffset)
    {
        target.x = original.x + original.width + horizontalOffset;
        target.width = original.width;
        target.y = original.y;
    }

    private void GetButtonsToTrue()
    {
        actionsAlwaysTrue = new List<Rewired.InputAction>();
        foreach (int id in idsAlwaysTrue)
        {
            actionsAlwaysTrue.Add(FindById(id));
        }
    }

    /// <summary>
    /// Yields null when no button action has the id, and GetButtonsToTrue adds that result as is.
    /// </summary>
    Rewired.InputAction FindById(int id)
    {
        return buttons.Find(ia => ia.id == id);
    }

    void OnDisabled()
    {
        player.RemoveInputEventDelegate(ShowWindow);
    }

    void ShowWindow(Rewired.InputActionEventData obj)
    {
        drawInputDebug = !drawInputDebug;
    }

    /// <summary>
    /// Show the action list in a window
    /// </summary>
    void DrawWindow(ref Vector2 scrollPosition, ref string stringSearch, List<Rewired.InputAction> actionList, Rect screenRect, string windowName)
    {
        GUI.backgroundColor = Color.white;
        GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
        GUILayout.Space(20);
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        // One setValues field serves both windows, so the toggle is shared.
        setValues = GUILayout.Toggle(setValues, "Use Set Mode");

        stringSearch = GUILayout.TextField(stringSearch);
        // Copied to a local because a ref parameter cannot be captured by the lambda below.
        string search = stringSearch;
        actionList.ForEach(action => DrawInput(action, search));
        screenRect.height = GUILayoutUtility.GetLastRect().yMax + 40;
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    List<Rewired.InputAction> GetActionsByType(Rewired.InputActionType actionType)
    {
        // Sorted by category id, then by name in reverse alphabetical order within each category.
        return Rewired.ReInput.mapping.Actions.Where(inputAccion => inputAccion.type == actionType)
            .OrderBy(inputAction => inputAction.categoryId)
                .ThenByDescending(inputAction => inputAction.name)
            .ToList();
    }

    void Update()
    {
        foreach (Rewired.InputAction currentInput in actionsAlwaysTrue)
        {
            OnGUIControllerForRewired.Instance.SetAction(currentInput, true);
        }
    }

    /// <summary>
    /// Draw the widget for an action
    /// </summary>
    void DrawInput(Rewired.InputAction inputAction, string search)
    {
        // Case-insensitive substring match; an empty search matches every action.
        bool flagActionName = inputAction.name.IndexOf(search, StringComparison.InvariantCultureIgnoreCase) != -1 || string.IsNullOrEmpty(search);
        if (!flagActionName)
            return;
        if (inputAction.type == Rewired.InputActionType.Axis)
        {
            float val = GetAxis(inputAction.id);
            GUI.color = !Mathf.Approximately(val, 0) ? Color.green : Color.white;
            GUILayout.Label(inputAction.name + ": " + val.ToString("f2"), style);

            if (setValues)
            {
                // The slider value is sent on every GUI pass while set mode is on, even untouched,
                // so the shown value is reapplied each frame.
                val = GUILayout.HorizontalSlider(val, -1, 1);
                OnGUIControllerForRewired.Instance.SetAction(inputAction, val);
            }
        }
        else
        {
            bool val = GetButton(inputAction.id);
            GUI.color = val ? Color.green : Color.white;
            if (setValues)
            {
                val = GUILayout.Toggle(val, inputAction.name);
                OnGUIControllerForRewired.Instance.SetAction(inputAction, val);
            }
            else
                GUILayout.Label(inputAction.name + ": " + val, style);
        }
        GUI.color = Color.white;
    }

    private float GetAxis(int id)
    {
        if (selectionGrid == SelectionGrid.Rewired)
        {
            return player.GetAxis(id);
        }
        else {
            return inputService.GetAxis(id);
        }
    }

    private bool GetButton(int id)
    {
        if (selectionGrid == SelectionGrid.Rewired)
        {
            return player.GetButton(id);
        }
        else {
            return inputService.GetButton(id);
        }
    }

    public GUIStyle style;

}
