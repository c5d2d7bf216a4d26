using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Zenject;

// The project's IInputMapService: the public surface of InputMapSystem, which implements it.
public interface IInputMapService
{
    void Initialize();
    void SetLayoutEnabled(string layout);
    bool IsPlayerEnabled(string player);
    bool IsLayoutEnabled(string layout);
    string[] GetAllLayouts();
    void SetMapEnabled(string map, bool isEnable);
    bool IsMapEnabled(string mapName);
    void SetKeyboardMapEnabled(bool isEnabled);
    void SetMouseMapEnabled(bool isEnabled);
    string[] GetAllAssignedMaps();
}
