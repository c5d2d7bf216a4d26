/*
 * Lets game code inject button presses into the Rewired custom controller tagged "FalseEvents".
 * Initialize maps action ids to button element ids from this player's matching custom controller
 * map. ThrowsAction marks an action, and the next input pass presses its mapped button. The pass
 * then resets every entry to false, so the button is released on the following pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using TellaDor.Services;
using Rewired;

/// A custom controller integration that simply generates the axis and buttons to match our custom controller.
public class FalseEventsControllerForRewired : CustomControllerForRewired
{
    [Inject]
    private IInputService inputService;

    private Dictionary<int, int> actionIdToButtonElementIdDict;

    private readonly Dictionary<int, bool> currentStatus = new Dictionary<int, bool>();

    private CustomController FalseEventsCustomController
    {
        get { return rewiredController; }
    }

    /// <summary>
    /// Lets callers check that a controller tagged "FalseEvents" was found before throwing actions.
    /// </summary>
    public bool ExistCustomController()
    {
        return ObjectUtil.IsNotNull(FalseEventsCustomController);
    }
    public override void Initialize()
    {
        base.Initialize();
        InitMap();
    }

    private void InitMap()
    {
        // With no controller found, the action map stays null.
        if (ObjectUtil.IsNull(FalseEventsCustomController))
            return;

        var map = GetMap(FalseEventsCustomController);

        actionIdToButtonElementIdDict = CreateActionIdToButtonElementIdDict(map);
    }

    private ControllerMap GetMap(CustomController controller)
    {
        var allMaps = ReInput.players.GetPlayer(GetPlayerName()).controllers.maps.GetAllMaps(ControllerType.Custom);
        return allMaps.FirstOrDefault(map => map.controllerId == controller.id);
    }

    private Dictionary<int, int> CreateActionIdToButtonElementIdDict(ControllerMap map)
    {
        var newDict = new Dictionary<int, int>();

        foreach (var buttonMap in map.ButtonMaps)
        {
            newDict[buttonMap.actionId] = buttonMap.elementIdentifierId;
        }

        return newDict;
    }

    /// <summary>
    /// Repeated calls before a pass collapse into one press, and the action id must be present in
    /// the button map.
    /// </summary>
    public void ThrowsAction(int actionId)
    {
        currentStatus[actionId] = true;
    }

    public override void Dispose()
    {
        base.Dispose();
        currentStatus.Clear();
    }

    public override void GetInputsFromHardware()
    {
        foreach(var keyValue in currentStatus)
        {
            var actionId = keyValue.Key;
            var value = keyValue.Value;

            var elementId = actionIdToButtonElementIdDict[actionId];
            FalseEventsCustomController.SetButtonValueById(elementId, value);
        }

        // Keys are kept and set to false, so an action pressed once is written as released on
        // every later pass.
        CollectionUtils.SetValueToAll(currentStatus, false);
    }

    public override string GetControllerName()
    {
        return "FalseEvents";
    }
}
