using System;
using TellaDor.Services;
using UnityEngine;
using Object = UnityEngine.Object;

// The project's IPopupData: the public surface of PopUpData, which implements it.
namespace TellaDor.HUD
{
    public interface IPopupData
    {
        string title { get; set; }
        int buttons { get; set; }
        string message { get; set; }
        string atlas { get; set; }
        string icon { get; set; }
        string acceptButtonSignal { get; set; }
        string cancelButtonSignal { get; set; }
        float closeAt { get; set; }
        bool autoClose { get; set; }
        bool hideScreenOnShow { get; set; }
        int numMonitorContainer { get; set; }
        bool defaultMonitor { get; set; }
    }
}
