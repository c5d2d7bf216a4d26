using TellaDor.Services;
using UnityEngine;

// The project's HUD component contracts (AbstractHComponent and its inspector descriptor).
namespace TellaDor.HUD
{
    public interface IHComponentDescriptor
    {
        RectTransform RootPanel { get; set; }
        GameObject SelectedGUIElement { get; set; }
        GameObject PreviousGUIElement { get; set; }
    }

    public interface IHComponent
    {
        string ComponentID { get; }
        ILocalizationService Localization { get; }
        IHComponentDescriptor ComponentDescriptor { get; }
        object ScreenData { get; }
        IHScreen ParentScreen { get; }
        IGUIService GUIService { get; }

        void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor);
        void ShowComponent();
        void ShowComponent(object screenData);
        void CheckFontsAccordingResolution();
        void HideComponent();
    }
}
