using System;
using TellaDor.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The Training-Manager editor's confirmation dialog (loaded from Resources "TMRuntimeDialog"): a localized title,
/// subtitle and content with a confirm and a cancel button, each running the action given when it was shown.
/// </summary>
public class TMRuntimeDialog : MonoBehaviour
{
    [SerializeField] private GameObject dialogPanel;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI subtitleText;
    [SerializeField] private TextMeshProUGUI contentText;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button cancelButton;

    [Inject] private ILocalizationService localization;

    public void ShowDialog(string title, string subtitle, string content, Action onConfirm, Action onCancel)
    {
        SetText(titleText, title);
        SetText(subtitleText, subtitle);
        SetText(contentText, content);

        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(() => { Close(); onConfirm?.Invoke(); });
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(() => { Close(); onCancel?.Invoke(); });

        Panel.SetActive(true);
    }

    public void Close()
    {
        Panel.SetActive(false);
    }

    private GameObject Panel
    {
        get { return dialogPanel != null ? dialogPanel : gameObject; }
    }

    private void SetText(TextMeshProUGUI field, string key)
    {
        if (field == null)
            return;
        field.text = string.IsNullOrEmpty(key) ? string.Empty : localization.Get(key);
    }
}
