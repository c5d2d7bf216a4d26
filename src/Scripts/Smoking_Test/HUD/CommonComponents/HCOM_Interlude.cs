/*
 * Shows an interlude message and, once a second, appends an elapsed-seconds counter to it. A new
 * message replaces the text and restarts the counter. HideMessage stops the counter and leaves the
 * last text shown. The running coroutine is shared through updateTimerProc and isRunning.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_Interlude : AbstractHComponentWithMessagingSupport
    {
        public HDES_Interlude InterludeDescriptor;
        private bool          isRunning = false;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent ( screen, descriptor );

            InterludeDescriptor = descriptor as HDES_Interlude;
        }


        public override void ShowMessage(IHUDMessage message)
        {
            // The isActiveAndEnabled check keeps StartCoroutine from being called on an inactive
            // component.
            if (message is InterludeMessageData data && InterludeDescriptor != null && InterludeDescriptor.messageLabel != null && isActiveAndEnabled)
            {
                InterludeDescriptor.messageLabel.text = Localization.Get(data.message);
                // Any earlier timer is stopped first, so only one counter updates the label.
                if (isRunning)
                {
                    isRunning = false;
                    StopCoroutine(updateTimerProc);
                }

                // The localized text is captured once, so the label reads "text [1]", "text [2]"
                // and so on.
                updateTimerProc = UpdateTimer(InterludeDescriptor.messageLabel.text);
                isRunning = true;
                StartCoroutine ( updateTimerProc);
            }
        }
            
        public override void HideMessage ()
        {
            isRunning = false;
            StopCoroutine ( updateTimerProc );
        }

        private System.Collections.IEnumerator updateTimerProc;

        System.Collections.IEnumerator UpdateTimer(string message)
        {
            int counter = 0;
            // Stops as soon as isRunning is cleared, even if StopCoroutine is not reached.
            while (isRunning)
            {
                yield return new WaitForSeconds(1);
                counter++;
                InterludeDescriptor.messageLabel.text = $"{message} [{counter}]";
            }
        }

        public override void ShowComponent ( object screenData )
        {
        }

        private void OnDestroy()
        {
            // Stops the counter coroutine so it cannot write to the label after the component is
            // destroyed.
            StopAllCoroutines ();
        }
    }
}
