using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Script to change screen in decorator scene with PlayMaker and Zenject
/// The script waits until GUIService is ready to call GUIService.ChangeScreen()
/// </summary>
public class ChangeScreenInDecoratorScene : MonoBehaviour
{
    public string ScreenName = "EmptyScreen";

    [Inject]
    private IGUIService _guiService;
    
    [Inject]
    private void Init()
    {
        if (_guiService.IsServiceReady) GuiServiceOnGlobalServiceInitialized(null);
        else
        {
            _guiService.OnServiceReady += GuiServiceOnGlobalServiceInitialized;
        }
    }

    private void GuiServiceOnGlobalServiceInitialized(TellaDor.Services.IService service)
    {
        if (service != null) _guiService.OnServiceReady -= GuiServiceOnGlobalServiceInitialized;
        _guiService.ChangeScreen(ScreenName);
    }
}
