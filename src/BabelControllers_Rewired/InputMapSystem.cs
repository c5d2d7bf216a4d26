/*
 * Wraps one Rewired player, chosen by an injected name, to switch keyboard layouts and to enable
 * or disable map categories. Initialize must run first: it resolves the player and marks only
 * players with that name as playing, and most other methods read that player field. currentLayout
 * is the shared state: SetLayoutEnabled swaps it and toggles keyboard maps, while SetMapEnabled
 * and IsMapEnabled use it to pick which maps they touch.
 */
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class InputMapSystem : MonoBehaviour, IInputMapService, IInitializable
{
    [Inject(Id = "InputPlayerName")]
    private string inputPlayerName;

    private Rewired.Player player;
    /// <summary>
    /// Starts as "default", so a first call to SetLayoutEnabled("default") does nothing.
    /// </summary>
    private string currentLayout = "default";
    private Rewired.ControllerType KeyboardController = Rewired.ControllerType.Keyboard;
    private Rewired.ControllerType mouseController = Rewired.ControllerType.Mouse;

    public void Initialize()
    {
        player = Rewired.ReInput.players.GetPlayer(inputPlayerName);
        SetPlayerStatus();
    }

    void SetPlayerStatus()
    {
        foreach (Rewired.Player p in Rewired.ReInput.players.AllPlayers)
            p.isPlaying = player.name == p.name;
    }

    public void SetLayoutEnabled(string layout)
    {
        if (currentLayout != layout)
        {
            var customControllerName = KeyboardController;
            foreach (var item in player.controllers.maps.GetAllMaps())
            {
                // For each keyboard map, the old layout's maps in its category are disabled and
                // the new layout's enabled; a category holding several keyboard maps is toggled
                // once per map.
                if (item.controllerType == customControllerName)
                {
                    player.controllers.maps.SetMapsEnabled(false, customControllerName, item.categoryId, Rewired.ReInput.mapping.GetKeyboardLayoutId(currentLayout));
                    player.controllers.maps.SetMapsEnabled(true, customControllerName, item.categoryId, Rewired.ReInput.mapping.GetKeyboardLayoutId(layout));
                }
            }
            currentLayout = layout;
        }
    }

    public bool IsPlayerEnabled(string player)
    {
        // The parameter hides the field, so this looks up any player by name, independent of the
        // injected one.
        return Rewired.ReInput.players.GetPlayer(player).isPlaying;
    }

    public bool IsLayoutEnabled(string layout)
    {
        return currentLayout == layout;
    }

    public string[] GetAllLayouts()
    {
        List<string> layouts = new List<string>();
        foreach (var item in Rewired.ReInput.mapping.CustomControllerLayouts)
        {
            // Custom controller layout names come first, then keyboard names not yet listed, so a
            // name in both lists appears once.
            if (layouts.Contains(item.name))
                continue;
            layouts.Add(item.name);
        }
        foreach (var itemKeyboard in Rewired.ReInput.mapping.KeyboardLayouts)
        {
            if (layouts.Contains(itemKeyboard.name))
                continue;
            layouts.Add(itemKeyboard.name);
        }
        return layouts.ToArray();
    }

    bool IsCurrentLayout(Rewired.ControllerMap map)
    {
        // A map counts as current if its layout id matches the current layout's id as either a
        // keyboard or a custom controller layout.
        return Rewired.ReInput.mapping.GetKeyboardLayoutId(currentLayout) == map.layoutId
            || Rewired.ReInput.mapping.GetCustomControllerLayoutId(currentLayout) == map.layoutId;
    }

    public void SetMapEnabled(string map, bool isEnable)
    {
        player.controllers.maps.SetMapsEnabled(isEnable, Rewired.ControllerType.Keyboard, map, currentLayout);
        // Custom controller maps are toggled in the "default" layout, whatever currentLayout is.
        player.controllers.maps.SetMapsEnabled(isEnable, Rewired.ControllerType.Custom, map, "default");
    }

    public bool IsMapEnabled(string mapName)
    {
        // Starts true, so a category with no maps in the current layout reports enabled; one
        // disabled matching map makes the result false.
        bool enabled = true;
        var maps = player.controllers.maps.GetAllMapsInCategory(mapName);
        foreach (var item in maps)
        {
            if (!IsCurrentLayout(item)) continue;

            enabled &= item.enabled;
        }
        return enabled;
    }

    public void SetKeyboardMapEnabled(bool isEnabled)
    {
        player.controllers.maps.SetAllMapsEnabled(isEnabled, KeyboardController);
    }

    public void SetMouseMapEnabled(bool isEnabled)
    {
        player.controllers.maps.SetAllMapsEnabled(isEnabled, mouseController);
    }

    public string[] GetAllAssignedMaps()
    {
        List<string> maps = new List<string>();
        var listMaps = player.controllers.maps.GetAllMaps();
        foreach (var map in listMaps)
        {
            var utilMap = map;
            // Resolves each map's category id to its name; maps with no matching category are
            // skipped, and a category with several maps is listed once per map.
            var mapCategory = Rewired.ReInput.mapping.MapCategories.FirstOrDefault(mapIter =>  mapIter.id == utilMap.categoryId);
            if (mapCategory == null)
                continue;
            maps.Add(mapCategory.name);
        }
        return maps.ToArray();
    }
}
