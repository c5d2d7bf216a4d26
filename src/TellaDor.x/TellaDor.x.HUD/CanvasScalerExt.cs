using UnityEngine.UI;

// The project's canvas scaler of the GUI manager canvas (added by the GUI service when the HUD is not multi-display).
namespace TellaDor.HUD
{
    public class CanvasScalerExt : CanvasScaler
    {
    }
}
