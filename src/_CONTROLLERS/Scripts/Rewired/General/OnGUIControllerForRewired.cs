/*
 * Lets on-screen GUI code drive the Rewired custom controller tagged "OnGUI" through a static
 * Instance set in Initialize. SetAction records axis and button values keyed by InputAction. Each
 * input pass writes them by action name, then resets buttons to false, while axes keep their last
 * value until set again.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

/// A custom controller integration that simply generates the axis and buttons to match our custom controller.
public class OnGUIControllerForRewired : CustomControllerForRewired
{
    private readonly Dictionary<InputAction, float> currentAxisStatus = new Dictionary<InputAction, float>();
    private readonly Dictionary<InputAction, bool> currentButtonsStatus = new Dictionary<InputAction, bool>();

    /// <summary>
    /// Holds the most recently initialized controller and stays null until Initialize runs.
    /// </summary>
    private static OnGUIControllerForRewired instance;

    public static OnGUIControllerForRewired Instance
    {
        get { return instance; }
    }

    public override void Initialize()
    {
        base.Initialize();
        instance = this;
    }

    public void SetAction(InputAction action, float value)
    {
        currentAxisStatus[action] = value;
    }

    public void SetAction(InputAction action, bool value)
    {
        currentButtonsStatus[action] = value;
    }

    public override void GetInputsFromHardware()
    {
        foreach (var pair in currentAxisStatus)
        {
            rewiredController.SetAxisValue(pair.Key.name, pair.Value);
        }

        foreach (var pair in currentButtonsStatus)
        {
            rewiredController.SetButtonValue(pair.Key.name, pair.Value);
        }

        CollectionUtils.SetValueToAll(currentButtonsStatus, false);
    }

    public override string GetControllerName()
    {
        return "OnGUI";
    }
}
