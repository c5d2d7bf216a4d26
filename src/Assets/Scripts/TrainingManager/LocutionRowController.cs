/*
 * Fills one row of a locution list from a TMText, showing its alias and text. When the locution is
 * marked locked, it disables the alias field and delete button and hides the edit button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TrainingManager;

public class LocutionRowController : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField aliasInputField;
    [SerializeField]
    private TMP_InputField contentInputField;
    [SerializeField]
    private Button deleteButton;
    [SerializeField]
    private Button editButton;

    public TMP_InputField AliasInputField { get => aliasInputField; }
    public TMP_InputField ContentInputField { get => contentInputField; }
    public Button DeleteButton { get => deleteButton; }
    public Button EditButton { get => editButton; }

    public void Initialize(TMText tmLocution)
    {
        aliasInputField.text = tmLocution.Alias;
        contentInputField.text = tmLocution.Text;

        // Locked is a string compared with bool's "True", so only that exact text locks the row.
        if(tmLocution.Locked == true.ToString())
        {
            aliasInputField.interactable = false;
            editButton.gameObject.SetActive(false);
            deleteButton.interactable = false;
        }
    }
}
