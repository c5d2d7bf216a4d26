/*
 * Builds one toggle per allowed value of a single exercise parameter and keeps those toggles in
 * step with the exercise held by the global service. After injection it creates the toggles,
 * labels them through localization and sets their icons, then subscribes to exercise-load and
 * new-exercise events. Loading a template turns on the toggles whose names appear in the exercise
 * parameters, and a new exercise resets all toggles and selects the default. User choices arrive
 * through HandleSelectedExerciseParameter, which passes the value to the service and raises the
 * change and selection events.
 */
using Leap.Unity;
using TellaDor.Configuration;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class ToggleGroupController : MonoBehaviour
    {
        public TextMeshProUGUI TitleText;
        public GameObject ChildPanel = null;
        public Toggle ToggleItem = null;
        public ToggleGroup ToggleGroup = null;
        public string ParamToPopulate = "";
        /// <summary>
        /// Passed to AddExerciseParam with every value this controller registers.
        /// </summary>
        public bool SharedKey = true;
        /// <summary>
        /// Filled only by FillParamValues, in the order the service returns the values.
        /// defaultOptionIndex indexes into this list.
        /// </summary>
        private List<Toggle> options = new List<Toggle>();
        public List<Toggle> Options { get { return options; } }
        public bool forceInit = false;
        /// <summary>
        /// When true, loading a template leaves every child toggle non-interactive until Refresh
        /// runs.
        /// </summary>
        public bool disableOnLoadExercise = false;

        [SerializeField]
        private ToggleIconDictionary toggleIconDic;
        [SerializeField]
        private int defaultOptionIndex;

        public ToggleGroupEvent OnToggleValueChanged;
        public ExerciseParameterEvent OnSelectedEvent;

        private ITrainingManagerEditorGlobalService _trainingManagerGlobalService;

        private ILocalizationService _localizationService;
        private IConfiguration _configuration;

        private void Awake()
        {
            Assert.IsNotNull(ChildPanel, "A ToggleGroupController can not populate the toggle items into a null panel.");
            Assert.IsNotNull(ToggleItem, "Are you trying to populate a null item?");
            Assert.IsFalse(String.IsNullOrEmpty(ParamToPopulate), "Are you trying to populate a null item?");
        }

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tmGlobalService,
                                IConfiguration configuration,
                                ILocalizationService localizationService)
        {
            _trainingManagerGlobalService = tmGlobalService;
            _configuration = configuration;
            _localizationService = localizationService;

            // The toggles are built here rather than in Awake because FillParamValues needs the
            // injected service and configuration.
            FillParamValues();
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise += HandleOnNewExercise;
        }

        private void OnDestroy()
        {
            _trainingManagerGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
            _trainingManagerGlobalService.OnNewExercise -= HandleOnNewExercise;
        }

        private void HandleOnNewExercise()
        {
            Refresh();
            // Refresh first turns every toggle off and makes it interactive, so only the default
            // option ends up on.
            SetDefaultValue();
        }

        private void HandleOnLoadExerciseTemplateSuccess()
        {
            // Children are matched by GameObject name, which FillParamValues sets to the parameter
            // value. A child is turned on when any exercise parameter lists its name among its
            // values. For example, a child named "B" is on if some parameter's values contain "B".
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                if (_trainingManagerGlobalService.Exercise != null && _trainingManagerGlobalService.Exercise.Parameters != null)
                {
                    var child = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                    var exerciseParam = _trainingManagerGlobalService.Exercise.Parameters.FirstOrDefault(x => x.values.Contains(child.name));

                    if (exerciseParam != null)
                    {
                        child.isOn = true;
                        // Each matched value is also passed to AddExerciseParam under this
                        // controller's parameter.
                        _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, child.name, SharedKey);
                    }
                    else
                    {
                        child.isOn = false;
                    }

                    if (disableOnLoadExercise)
                        child.interactable = false;
                }
            }
        }

        public void Refresh()
        {
            for (int i = 0; i < ChildPanel.transform.childCount; i++)
            {
                var child = ChildPanel.transform.GetChild(i).GetComponent<Toggle>();
                child.interactable = true;
                child.isOn = false;
            }
        }

        private void SetDefaultValue()
        {
            // With three options, index 2 selects the last one and index 3 selects nothing.
            if (ObjectUtil.IsNotNull(options) && options.Count > defaultOptionIndex)
            {
                options[defaultOptionIndex].isOn = true;
                _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, options[defaultOptionIndex].name, SharedKey);
            }
        }

        private void FillParamValues()
        {
            options.Clear();
            var i = 0;

            var paramValues = _trainingManagerGlobalService.GetParamValues(ParamToPopulate);

            foreach (var paramValue in paramValues)
            {
                // The configuration's original parameter record supplies the title key for the
                // label and the value used to pick the icon.
                var originalValue = _configuration.OriginalSimParametersDB.GetParamByID(ParamToPopulate).GetValue(paramValue);
                var toggle = Instantiate(ToggleItem, ChildPanel.transform);

                toggle.isOn = false;
                // Naming the toggle after its value is what template matching and the default
                // selection rely on.
                toggle.name = paramValue;
                toggle.group = ToggleGroup;
                options.Add(toggle);
              
                var exerciseToggle = toggle.GetComponent<ExerciseToggle>();
                exerciseToggle.ToggleGroupController = this;
                // Links the toggle's ExerciseToggle component back to this controller, together
                // with the value it stands for.
                exerciseToggle.ParamName = paramValue;

                var optionText = toggle.GetComponentInChildren<TextMeshProUGUI>(true);

                optionText.text = _localizationService.Get(originalValue.Title);

                SetToggleIcon(exerciseToggle.Icon, originalValue.Value);

                i++;
            }
        }

        private void SetToggleIcon(Image toggleIcon, string icon)
        {
            // The icon is replaced only when the value is non-empty and has a dictionary entry.
            // Otherwise the prefab's sprite stays.
            if (!string.IsNullOrEmpty(icon) && toggleIconDic.ContainsKey(icon))
                toggleIcon.sprite = toggleIconDic[icon];
        }

        public void HandleSelectedExerciseParameter(string paramName, bool selected)
        {
            if (string.IsNullOrEmpty(ParamToPopulate) || string.IsNullOrEmpty(paramName))
                return;

            // The value is registered whether selected is true or false. Only the selected case
            // looks up the original value and raises OnSelectedEvent.
            _trainingManagerGlobalService.AddExerciseParam(ParamToPopulate, paramName, SharedKey);
            OnToggleValueChanged?.Invoke(this);

            if (selected)
            {
                var originalValue = _configuration.OriginalSimParametersDB.GetParamByID(ParamToPopulate).GetValue(paramName);
                OnSelectedEvent.Invoke(originalValue, true);
            }
        }

        public int CountActiveToggles()
        {
            // Counts only the toggles in options, which are the ones created by FillParamValues.
            int nActive = 0;
            foreach (Toggle toggle in options)
            {
                if (toggle.isOn)
                    nActive++;
            }

            return nActive;
        }


    }

    /// <summary>
    /// Marked Serializable so Unity can store the string-to-sprite entries on the component.
    /// </summary>
    [Serializable]
    public class ToggleIconDictionary : SerializableDictionary<string, Sprite>
    { }
}
