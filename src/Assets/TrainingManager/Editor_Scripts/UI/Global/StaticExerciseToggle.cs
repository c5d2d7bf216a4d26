/*
 * Keeps one Toggle in step with a named exercise parameter through the injected editor service.
 * When a template finishes loading, the toggle takes the parameter's value. When the toggle
 * changes, the parameter is written back as ACTIVATE or DEACTIVATE.
 */
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    [RequireComponent(typeof(Toggle))]
    public class StaticExerciseToggle : MonoBehaviour
    {
        //Services
        ITrainingManagerEditorGlobalService _tmService;

        public string ParamName;

        [Inject]
        void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            _tmService = tgc;
            // This subscription is paired with the unsubscribe in OnDestroy, so a destroyed toggle
            // stops receiving load events.
            _tmService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
        }

        void OnDestroy()
        {
            _tmService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
        }

        void HandleOnLoadExerciseTemplateSuccess() 
        {
            IExerciseTemplate exerciseTemplate = _tmService.Exercise;
            // Keys match ignoring case. With no matching parameter the toggle keeps its current
            // state, and any value other than ACTIVATE turns it off.
            Param param = exerciseTemplate.Parameters.FirstOrDefault(x => x.key.Equals(ParamName, StringComparison.OrdinalIgnoreCase));
            if (param != null)
                GetComponent<Toggle>().isOn = param.value.Equals("ACTIVATE", StringComparison.OrdinalIgnoreCase);
        }

        public void HandleToggleEvent(bool selected)
        {
            _tmService.AddExerciseParam(ParamName, selected ? "ACTIVATE": "DEACTIVATE", true);
        }
    }
}
