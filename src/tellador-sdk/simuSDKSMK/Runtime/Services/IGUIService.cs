using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

// The project's GUI service (AbstractStateMachineGUIService and its product GUI managers): screens driven by
// triggers, popups, HUD messages, HUD elements and the monitors they are shown on.
namespace TellaDor.Services
{
    public interface IGUIService : IGlobalService
    {
        DiContainer Container { get; }
        IConfiguration Configuration { get; }
        IHScreen CurrentScreen { get; }
        List<HUDMonitor> GetMonitors { get; }

        void SubscribeSceneGUI(ISceneGUIService sceneGuiService);
        void EnableMonitors(bool enable);
        HUDMonitor GetMonitor(int id);
        GameObject GetUIRoot();
        SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady);
        IAnimDefinition GetAnimationDefinition(string name);
        HWidget CreateHUDElement(string type, GameObject parent);

        void ChangeScreen(string trigger);
        void ChangeScreen(string trigger, object screenData);
        void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback);
        void HideAllScreens();

        void ShowMessage(IHUDMessage message);
        void ShowMessage(string message);
        void ShowMessage();
        void HideMessage();

        IPopupPanel ShowPopup(IPopupData data);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey);
        IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback);
        IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowConfigurationNoAvailablePopup();
        void EvaluatePopupSignal(string trigger);
        void CloseLastPopup();
        void CloseAllPopups();

        void DestroyHUDElement(GameObject parent);
    }
}
