/*
 * Shows the editor's locutions as prefab rows and deletes one when its row's button is pressed.
 * The list is rebuilt from the global service at injection and after every deletion. Input maps
 * are disabled while the dialog is open.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LocutionsController : PanelController
{
    public GameObject LocutionPrefab;
    public Transform LocutionsContainer;
    public GameObject LocutionsDialogInstance;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, CameraEnableMovement cameraEnableMovement)
    {
        _tmEditorGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        _cameraEnableMovement = cameraEnableMovement;

        // RefreshLocutions reads the injected global service, so the list is built right here.
        RefreshLocutions();
    }

    private void Dispose()
    {
    }

    public void OpenLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(true);
        SetInputMapsEnabled(false);
    }

    public void CloseLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(false);
        SetInputMapsEnabled(true);
    }

    public void RefreshLocutions()
    {
        // Old rows are cleared first so a rebuild does not duplicate them.
        if(LocutionsContainer.childCount > 0)
        {
            TransformUtils.DestroyAllChildrens(LocutionsContainer);
        }
        List<TMText> tmLocutions = _tmEditorGlobalService.GetLocutions();
        foreach (TMText loc in tmLocutions)
        {
            GameObject instance = Instantiate(LocutionPrefab);
            instance.name = loc.Alias;
            // The prefab's first three children must be the alias text, the full text and the
            // delete button, in that order.
            instance.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = loc.Alias;
            instance.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = loc.Text;
            Button instButton = instance.transform.GetChild(2).GetComponent<Button>();
            // Each closure captures its own row's alias.
            instButton.onClick.AddListener(() => DestroyLocution(loc.Alias));
            instance.transform.SetParent(LocutionsContainer);
        }
    }

    private void DestroyLocution(string alias)
    {
        _tmEditorGlobalService.DeleteLocution(alias);
        RefreshLocutions();
    }
}
