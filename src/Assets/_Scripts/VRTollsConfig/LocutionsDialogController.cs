/*
 * Dialog that saves the text typed into its two input fields as an exercise locution, keyed by the
 * alias field, through the concrete editor global service.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Zenject;

public class LocutionsDialogController : MonoBehaviour
{
    public InputField LocutionText,LocutionAlias;

    [Inject]
    ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
    TrainingManagerEditorGlobalService _tmGlobal;
    
    [Inject]
	void Construct(ITrainingManagerEditorGlobalService tmGlobalService) {
        _trainingManagerGlobalService = tmGlobalService;
        // The cast gives null if the injected service is not TrainingManagerEditorGlobalService.
        _tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
    }

    public void StoreLocution()
    {
        // Passes false as the third argument, whereas goal titles in GoalsConfigController are
        // saved with true.
        _tmGlobal.AddOrModifyExerciseLocution(LocutionAlias.text, LocutionText.text, false);
    }
}
