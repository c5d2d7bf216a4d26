using UnityEngine;

// The project's HUD screen contracts (AbstractHScreen, ProxyScreen): showing and hiding a screen and its components,
// going back/forward in the screen stack, selection, and messages.
namespace TellaDor.HUD
{
    public interface IStackable
    {
        void GoBack();
        void GoFront();
    }

    public interface IScreenHasSelectableObject
    {
        GameObject firstSelectableObject { get; set; }
        GameObject lastSelectedObject { get; set; }
        GameObject defaultSelectedObjectInScreen { get; }
    }

    public interface ICanShowMessages
    {
        void ShowMessage();
        void ShowMessage(string message);
        void ShowMessage(IHUDMessage message);
        void HideMessage();
    }

    public interface IHScreen : IStackable
    {
        bool DebugMode { get; set; }
        bool StaticScreen { get; set; }

        void InitializeScreen();
        void ShowScreen(object screenData);
        void HideScreen();
        void ShowComponent(string id);
        void HideComponent(string id);
        bool MustShowMonitorBackground();
        string GetMaterialBackgroundName();
        void RegisterComponent(IHComponent component);
        int GetMonitorIndexForThisScreen();
    }
}
