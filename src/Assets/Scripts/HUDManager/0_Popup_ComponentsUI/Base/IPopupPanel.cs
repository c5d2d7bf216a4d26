using System;
using System.Collections;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

// The project's IPopupPanel: the public surface of SimplePopup, which implements it.
namespace TellaDor.HUD
{
    public interface IPopupPanel
    {
        IGUIService guiManager { get; set; }
        void Show(IPopupData data);
        void Show(IPopupData data, Func<string, bool> callback);
        void Close();
        void GoBack();
        void GoFront();
        GameObject firtSelectedObject { get; }
    }
}
