using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

// The project's popup dialog button (SimplePopup's accept/cancel buttons): on click it hands its signal to the
// popup's callback and, unless the callback keeps it, to the GUI service's popup signal evaluation.
namespace TellaDor.HUD
{
    public enum DIALOG_SIGNAL
    {
        ACCEPT,
        CANCEL
    }

    [RequireComponent(typeof(Button))]
    public class HDialogButton : MonoBehaviour
    {
        [Inject]
        protected IGUIService _guiService;

        public DIALOG_SIGNAL DialogSignal = DIALOG_SIGNAL.ACCEPT;

        /// <summary>Popup callback: receives the signal name and answers whether the GUI service must evaluate it.</summary>
        public Func<string, bool> signalCallback;

        protected virtual void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(OnClick);
        }

        public virtual void OnClick()
        {
            string signal = DialogSignal.ToString();
            bool raiseSignal = signalCallback == null || signalCallback(signal);
            if (raiseSignal && _guiService != null)
                _guiService.EvaluatePopupSignal(signal);
        }
    }
}
