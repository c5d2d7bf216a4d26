/*
 * Base popup behaviour. Show fills the title and message through the injected localization
 * service, configures the accept and cancel buttons from the popup data, and starts coroutines for
 * a timed signal or an auto-close. Those coroutines report back through guiManager, a settable
 * property separate from the injected _guiService, so it must be assigned before a timed popup
 * fires. GoBack and GoFront dim or restore the panel's CanvasGroup while it sits under other
 * stacked items. Font swapping replaces every child Text font with one of the two serialized
 * fonts.
 */
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class SimplePopup : MonoBehaviour, IPopupPanel, IStackable
    {
        #region Properties
        public Text titleLabel;
        public Text messageLabel;
        public GameObject acceptButton;
        public GameObject cancelButton;
        [SerializeField]
        public Font staticArialFont;
        [SerializeField]
        public Font staticBureauFont;
        #endregion

        #region Variables
        [Inject]
        protected ILocalizationService localizationService;
        [Inject]
        private ISimulatorModes _simulatorModes;

        [Inject]
        protected IGUIService _guiService; 

        public IGUIService guiManager { get; set; }
        public IGUIService GUIService
        {
            get
            {
                return _guiService;
            }
        }

        protected RectTransform rootPanel;

        #endregion

        #region Methods
        protected virtual void Awake()
        {
            rootPanel = this.gameObject.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Font swapping runs twice on this path: once inside the two-argument Show and once here.
        /// </summary>
        public virtual void Show(IPopupData data)
        {
            Show(data, null);
            CheckFontCharacter();
        }

        public virtual void Show(IPopupData data, Func<string, bool> callback)
        {
            // Bit values tested against data.buttons; for example, buttons 2 hides accept and
            // shows cancel.
            int YES = 1;
            int NO = 2;

            if (titleLabel != null)
            {
                // Visibility is decided from the raw title before localization, so an empty title
                // hides the label.
                titleLabel.gameObject.SetActive(!String.IsNullOrEmpty(data.title));
                titleLabel.text = localizationService.Get(data.title);
            }

            if (acceptButton != null)
            {
                var acceptDialogButton = acceptButton.GetComponent<HDialogButton>();
                acceptDialogButton.signalCallback = callback;
                // Enum.Parse throws if the signal string is not a DIALOG_SIGNAL name, and that
                // stops the rest of Show.
                acceptDialogButton.DialogSignal = (DIALOG_SIGNAL)Enum.Parse(typeof(DIALOG_SIGNAL), data.acceptButtonSignal);

                // The timer is tied to the accept button, so with no acceptButton a positive
                // closeAt starts nothing.
                if (data.closeAt > 0)
                {
                    StartCoroutine(WaitForClose(acceptDialogButton, data));
                }
                acceptButton.gameObject.SetActive((data.buttons & YES) == YES);
            }

            if (cancelButton != null)
            {
                var cancelDialogButton = cancelButton.GetComponent<HDialogButton>();
                cancelDialogButton.signalCallback = callback;
                cancelDialogButton.DialogSignal = (DIALOG_SIGNAL) Enum.Parse(typeof(DIALOG_SIGNAL), data.cancelButtonSignal);
                cancelButton.gameObject.SetActive((data.buttons & NO) == NO);
            }

            if (data.buttons == 0 && data.autoClose)
            {
                StartCoroutine(AutoClose(data));
            }

            if (messageLabel != null)
            {
                messageLabel.text = localizationService.Get(data.message);
            }

            CheckFontCharacter();

            // Casilla por defecto en los popups
            EventSystem.current.SetSelectedGameObject(firtSelectedObject);
        }

        protected void CheckFontsAccordingResolution()
        {
            // Fonts are swapped only on screens shorter than 1080 pixels, and only outside
            // instructor and replay modes.
            if (Screen.height < 1080 && !_simulatorModes.IsInstructorMode() && !_simulatorModes.IsReplayMode())
                CheckFontCharacter();
        }

        private void CheckFontCharacter()
        {
            if (staticArialFont == null)
                return;

            // The true argument includes inactive children, so hidden buttons and labels are
            // swapped too; each font size is saved and restored around the font change.
            var allTexts = GetComponentsInChildren<Text>(true);
            for (int i = 0; i < allTexts.Length; i++)
            {
                var currentSize = allTexts[i].fontSize;
                allTexts[i].font = allTexts[i].font.name.Contains("ARIAL") ? staticArialFont : staticBureauFont;
                allTexts[i].fontSize = currentSize;
            }
        }

        public virtual void Close()
        {
        }

        public virtual void GoBack()
        {
            // Expects a CanvasGroup on the root; 0.2 alpha marks the popup as covered by something
            // stacked above it.
            if (rootPanel != null) rootPanel.GetComponent<CanvasGroup>().alpha = 0.2f;
        }

        public virtual void GoFront()
        {
            if (rootPanel != null) rootPanel.GetComponent<CanvasGroup>().alpha = 1f;
        }

        /// <summary>
        /// Selection falls back from accept to cancel to the popup's own object, so it never
        /// returns null.
        /// </summary>
        public GameObject firtSelectedObject
        {
            get
            {
                if (acceptButton != null) return acceptButton;
                else if (cancelButton != null) return cancelButton; 
                else return this.gameObject;
            }
        }

        protected IEnumerator WaitForClose(HDialogButton defaultSignalButton, IPopupData data)
        {
            yield return new WaitForSeconds(data.closeAt);
            if (defaultSignalButton.signalCallback != null)
            {
                // The callback gets the accept button's signal name, and its result decides
                // whether the accept signal is also forwarded to guiManager.
                var raiseSignal = defaultSignalButton.signalCallback(defaultSignalButton.DialogSignal.ToString());
                if (raiseSignal) guiManager.EvaluatePopupSignal(data.acceptButtonSignal);
            }
            else guiManager.EvaluatePopupSignal(data.acceptButtonSignal);
        }

        protected IEnumerator AutoClose(IPopupData data)
        {
            yield return new WaitForSeconds(data.closeAt);
            // Closes the last popup through guiManager rather than acting on this instance
            // directly.
            guiManager.CloseLastPopup();
        }
        #endregion
    }
}
