/*
 * Edits a traffic route's name, entity amount, repetition mode, frequency, speed and collision
 * flag. UpdatePanelValues copies the editor's values into the inputs and localized labels. The
 * public handlers, called by UI controls, read those inputs and write them back to RouteEditor.
 * The shared fields manyEntities and currentRepeatPanel decide whether frequency can be edited and
 * which repeat subpanel ShowRepeatPanel toggles. SetEntityMode, UpdatePanelValues and
 * ShowPropertiesPanel set these fields.
 */
using System;
using RouteCreator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

public partial class TrafficRoutePanelController : EditRoutePanelController
{
    /// <summary>
    /// The values 0 and 1 are compared with RouteEditor.Amount and with the int that the UI passes
    /// to SetEntityMode.
    /// </summary>
    private enum EntityMode
    {
        ONE,
        MANY
    }

    /// <summary>
    /// The values 0, 1 and 2 are compared with RouteEditor.LoopType. Any value other than 0 or 1
    /// shows the LOOP label.
    /// </summary>
    private enum RepetitionMode
    {
        ONCE_DISSAPEAR,
        ONCE_STOP,
        LOOP
    }

    [SerializeField]
    private GameObject oneEntityRepeatPanel;

    [SerializeField]
    private GameObject manyEntitiesRepeatPanel;

    [SerializeField]
    private GameObject quantityPanel;

    [SerializeField]
    private Toggle collisionableToggle;

    [SerializeField]
    private TMP_InputField frequencyInputField;

    [SerializeField]
    private TMP_InputField speedInputField;

    [SerializeField]
    private TMP_InputField nameInputField;

    [SerializeField]
    private TextMeshProUGUI quantityButtonText;

    private bool manyEntities;
    /// <summary>
    /// This is null until SetEntityMode or ShowPropertiesPanel assigns it, and SetRepetitions
    /// requires it to be set.
    /// </summary>
    private GameObject currentRepeatPanel;

    [Inject]
    private ILocalizationService localization;
    

    public void SetName()
    {
        SetName(nameInputField.text);
    }

    private void SetName(string name)
    {
        RouteEditor.Name = name;
    }

    /// <summary>
    /// The open repeat subpanel is hidden before the new mode is stored, and then the label is
    /// rebuilt from the stored LoopType.
    /// </summary>
    public void SetRepetitions(int mode)
    {
        currentRepeatPanel.SetActive(false);
        RouteEditor.LoopType = mode;
        repetitionsButtonText.text = GetRepetitionsButtonText();
    }

    /// <summary>
    /// For example, mode 1 sets manyEntities, enables the frequency input, stores Amount=1 and
    /// shows the locution_1628 label. A mode outside 0 and 1 leaves both fields unchanged but is
    /// still written to Amount.
    /// </summary>
    public void SetEntityMode(int mode)
    {
        switch (mode)
        {
            case (int)EntityMode.ONE:
            {
                manyEntities = false;
                currentRepeatPanel = oneEntityRepeatPanel;
            }
                break;
            case (int)EntityMode.MANY:
            {
                manyEntities = true;
                currentRepeatPanel = manyEntitiesRepeatPanel;
            }
                break;
        }
        RouteEditor.Amount = mode;
        frequencyInputField.interactable = manyEntities;
        quantityButtonText.text = GetQuantityButtonText();
    }

    /// <summary>
    /// Int32.Parse throws on empty or non-numeric text and on values outside the int range.
    /// SetSpeed parses the same way.
    /// </summary>
    public void SetFrenquency()
    {
        SetFrequency(Int32.Parse(frequencyInputField.text));
    }

    private void SetFrequency(int value)
    {
        RouteEditor.Frecuency = value;
    }

    public void SetSpeed()
    {
        SetSpeed(Int32.Parse(speedInputField.text));
    }

    private void SetSpeed(int value)
    {
        RouteEditor.Speed = value;
    }

    /// <summary>
    /// After the value is passed on, the toggle's ItemToggleController is asked to update its
    /// background.
    /// </summary>
    public void SetCollisionable()
    {
        SetCollisionable(collisionableToggle.isOn);
        collisionableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }


    /// <summary>
    /// Any Amount above 0 counts as many entities. The "F0" format writes the numbers with no
    /// decimals.
    /// </summary>
    protected override void UpdatePanelValues()
    {
        manyEntities = RouteEditor.Amount > 0;
        nameInputField.text = RouteEditor.Name;
        quantityButtonText.text = GetQuantityButtonText();
        repetitionsButtonText.text = GetRepetitionsButtonText();
        frequencyInputField.text = RouteEditor.Frecuency.ToString("F0");
        speedInputField.text = RouteEditor.Speed.ToString("F0");
    }

    /// <summary>
    /// The frequency input and the repeat subpanel are synced from manyEntities before the
    /// visibility toggles, so they match values loaded by UpdatePanelValues.
    /// </summary>
    public void ShowPropertiesPanel()
    {
        frequencyInputField.interactable = manyEntities;
        currentRepeatPanel = manyEntities ? manyEntitiesRepeatPanel : oneEntityRepeatPanel;
        propertiesPanel.SetActive(!propertiesPanel.activeInHierarchy);
    }

    public void ShowRepeatPanel()
    {
        if (ObjectUtil.IsNotNull(currentRepeatPanel))
            currentRepeatPanel.SetActive(!currentRepeatPanel.activeInHierarchy);
    }

    /// <summary>
    /// The properties panel is read after the base repositioning so its values are current. For
    /// example, with world y 150, local y 0 and height 200, the result is 150-0-200=-50, so local y
    /// becomes 200-28=172.
    /// </summary>
    protected override void CalculatePanelPositions()
    {
        Vector3 offset = RepositionMainAndPropertiesPanels();
        Vector3 propertiesPosition = propertiesPanel.transform.position;
        Vector3 propertiesLocalPosition = propertiesPanel.transform.localPosition;
        Rect propertiesRect = (propertiesPanel.transform as RectTransform).rect;
        // Rest of panels
        oneEntityRepeatPanel.transform.localPosition = offset;
        manyEntitiesRepeatPanel.transform.localPosition = offset;
        quantityPanel.transform.localPosition = offset;
        // Reposition properties panel due to having more items
        if (propertiesPosition.y - propertiesLocalPosition.y - propertiesRect.height < 0)
        {
            propertiesLocalPosition.y = propertiesRect.height - 28; // -28 height of the properties button
        }
        propertiesPanel.transform.localPosition = propertiesLocalPosition;
    }

    /// <summary>
    /// Only Amount 0 gets the first key, and every other value gets the second.
    /// </summary>
    private string GetQuantityButtonText()
    {
        if (RouteEditor.Amount == (int)EntityMode.ONE)
        {
            return localization.Get("locution_1627");
        }

        return localization.Get("locution_1628");
    }

    private string GetRepetitionsButtonText()
    {
        if (RouteEditor.LoopType == (int)RepetitionMode.ONCE_DISSAPEAR)
        {
            return localization.Get("locution_1623");
        }
        else if (RouteEditor.LoopType == (int)RepetitionMode.ONCE_STOP)
        {
            return localization.Get("locution_1624");
        }
        
        return localization.Get("locution_1622");
    }
}
