/*
 * Popup that shows its localized title followed by a count of seconds, so after three seconds
 * "Loading" reads "Loading [3]". Show starts the counting coroutine and calls any callback at once
 * with an empty string. Close stops the counting.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.HUD;

public class COM_InterludePopup : SimplePopup
{
    bool isRunning = false;

    IEnumerator updateTimerProc;

    public override void Show(IPopupData data)
    {
        Show(data, null);
    }

    public override void Show(IPopupData data, System.Func<string, bool> callback)
    {
        messageLabel.text = localizationService.Get(data.title);
        // The coroutine is kept in a field so that Close can stop exactly this instance.
        updateTimerProc = UpdateTimer(messageLabel.text);
        isRunning = true;
        StartCoroutine(updateTimerProc);
        if (callback != null) callback(string.Empty);
        CheckFontsAccordingResolution();
    }

    IEnumerator UpdateTimer(string message)
    {
        var counter = 0;
        while (isRunning)
        {
            yield return new WaitForSeconds(1);
            counter++;
            messageLabel.text = string.Format("{0} [{1}]", message, counter);
        }
    }

    public override void Close()
    {
        isRunning = false;
        StopCoroutine(updateTimerProc);
    }
}
