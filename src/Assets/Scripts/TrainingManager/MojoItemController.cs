using TellaDor.Services;

/// <summary>The derivation of scripts panel controller system for an item. </summary>
public class MojoItemController : MojoPanelController
{
    [Zenject.Inject] TMRuntimeMenu tmRuntimeMenu;

    public void Open() => tmRuntimeMenu.ItemPanelOpen = true;
    public void Close()
    {
        tmRuntimeMenu.ItemPanelOpen = false;
        tmRuntimeMenu.SetInputMaps();
    }
}
