/*
 * Builds a read-only summary of the exercise being edited. It mirrors the title, the description,
 * the time, the selected toggles in each group and in the advanced panel, and one summary row per
 * configured goal and per infraction. Toggle groups push changes through listeners. The goal and
 * infraction controllers raise edit and delete events that add, update or remove rows kept in two
 * dictionaries. OnEnable rebuilds everything from the current state each time the panel is shown.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class SummaryPanelController : MonoBehaviour
    {
        /// <summary>
        /// Serializable map, filled in the Inspector, from each toggle group to the text element
        /// that shows its one-line summary.
        /// </summary>
        [Serializable]
        public class ToggleSummaryDictionary : Leap.Unity.SerializableDictionary<ToggleGroupController, TextMeshProUGUI>
        { }

        [Header("Global Parameters")]
        [SerializeField] private TextMeshProUGUI summaryTitleText;
        [SerializeField] private TextMeshProUGUI summaryDescriptionText;
        [SerializeField] private TextMeshProUGUI summaryTimerText;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;


        [Header("Toggle Group Controllers")]
        [SerializeField] private ToggleSummaryDictionary ToggleGroupDict;

        [Header("Advanced Configuration")]
        [SerializeField] private TextMeshProUGUI advancedConfigText;
        [SerializeField] private AdvancedVehicleConfig advancedConfigGroup;

        [Header("Goals")]
        [SerializeField] private GameObject goalSummaryPrefab;
        [SerializeField] private GameObject goalsParent;
        [SerializeField] private GoalsConfigController goalsController;
        /// <summary>
        /// Maps each goal configuration object to the summary row instantiated for it, so every
        /// goal has at most one row.
        /// </summary>
        Dictionary<GameObject, GameObject> goalDict = new Dictionary<GameObject, GameObject>();

        [Header("Infractions")]
        [SerializeField] private GameObject infractionSummaryPrefab;
        [SerializeField] private GameObject infractionsParent;
        [SerializeField] private InfractionsConfigController infractionsController;
        Dictionary<GameObject, GameObject> infractionDict = new Dictionary<GameObject, GameObject>();

        TrainingManagerEditorGlobalService tmGlobalService;

        [Inject]
        private void Construct(ITrainingManagerEditorGlobalService tgc)
        {
            // The as-cast yields the concrete service type, or null if the injected object is of
            // another type; RefreshGlobalParameters reads through this field.
            tmGlobalService = tgc as TrainingManagerEditorGlobalService;
            goalsController.GoalEdited += OnGoalEdited;
            goalsController.GoalDeleted += OnGoalDeleted;
            infractionsController.InfractionEdited += OnInfractionEdited;
            infractionsController.InfractionDeleted += OnInfractionDeleted;
            foreach (KeyValuePair<ToggleGroupController, TextMeshProUGUI> x in ToggleGroupDict)
            {
                // Each group passes itself to RefreshGlobalParameters' sibling RefreshToggleGroup,
                // which finds its text element through ToggleGroupDict.
                x.Key.OnToggleValueChanged.AddListener(RefreshToggleGroup);
            }
            advancedConfigGroup.OnToggleValueChanged.AddListener(RefreshAdvancedConfig);
        }
        private void OnEnable()
        {
            // Rebuilding on every enable is harmless for goals and infractions, because
            // OnGoalEdited and OnInfractionEdited update rows that already exist instead of adding
            // duplicates.
            RefreshGlobalParameters();
            RefreshAdvancedConfig(advancedConfigGroup);
            RefreshToggleGroups();
            LoadGoals();
            LoadInfractions();
        }       

        private void OnDestroy()
        {
            goalsController.GoalEdited -= OnGoalEdited;
            goalsController.GoalDeleted -= OnGoalDeleted;
            infractionsController.InfractionEdited -= OnInfractionEdited;
            infractionsController.InfractionDeleted -= OnInfractionDeleted;
        }

        //GlobalParameters
        public void RefreshGlobalParameters()
        {
            summaryTitleText.text = titleText.text;
            summaryDescriptionText.text = descriptionText.text;
            // ExerciseTime is divided by 60 and followed by a localized word; for example 300
            // gives "5 " plus that word.
            summaryTimerText.text = (tmGlobalService.Exercise.ExerciseTime / 60).ToString() + " " + 
                tmGlobalService.Localization.Get("locution_1579");
        }

        //ToggleGroups
        void RefreshToggleGroups()
        {
            foreach (KeyValuePair<ToggleGroupController, TextMeshProUGUI> x in ToggleGroupDict)
            {
                RefreshToggleGroup(x.Key);
            }
        }

        private void RefreshToggleGroup(ToggleGroupController tg)
        {
            List<Toggle> options = tg.Options;
            string text = string.Empty;
            // Builds rich text with two color tags: the group title in upper case, then the list
            // of selected labels.
            text += "<color=#007DBA>" + tg.TitleText.text.ToUpper() + ": ";
            text += "<color=#424242>" + SelectedOptionsToString(options.ToArray());
            ToggleGroupDict[tg].text = text;
        }

        //AdvancedConfig
        public void RefreshAdvancedConfig(AdvancedVehicleConfig advancedConfig)
        {
            // GetComponentsInChildren without includeInactive skips toggles on inactive objects,
            // so hidden options never appear in the summary.
            Toggle[] options = advancedConfig.ChildPanel.GetComponentsInChildren<Toggle>();
            string text = string.Empty;
            text += "<color=#007DBA>" + advancedConfig.TitleText.text.ToUpper() + ": ";
            text += "<color=#424242>" + SelectedOptionsToString(options);
            advancedConfigText.text = text;
        }

        //Translate all the toggles that are active to string
        private string SelectedOptionsToString(Toggle[] options)
        {
            // Every toggle that is on must carry an ExerciseToggle, whose Label supplies its text.
            List<Toggle> selectedOptions = new List<Toggle>();
            foreach (Toggle t in options)
            {
                if (t.isOn)
                    selectedOptions.Add(t);
            }

            string text = string.Empty;
            // Labels are comma-joined with a final period: A on, B off, C on gives "A, C.". With
            // no toggle on, the result is empty.
            for (int i = 0; i < selectedOptions.Count; i++)
            {
                if (selectedOptions[i].isOn)
                {
                    ExerciseToggle aux = selectedOptions[i].GetComponent<ExerciseToggle>();
                    text += aux.Label.text;
                    if (i == selectedOptions.Count - 1)
                        text += ".";
                    else
                        text += ", ";
                }
            }

            return text;
        }

        //Goals
        private void OnGoalEdited(GameObject goal)
        {
            GoalConfController gc = goal.GetComponent<GoalConfController>();
            // A first edit creates a row under goalsParent and copies the title and repetitions.
            // Later edits only refresh the existing row.
            if (!goalDict.ContainsKey(goal))
            {
                GameObject temp = Instantiate(goalSummaryPrefab, goalsParent.transform);
                GoalSummaryController gs = temp.GetComponent<GoalSummaryController>();
                if(ObjectUtil.IsNotNull(gs) && ObjectUtil.IsNotNull(gc))
                {
                    gs.Title.text = gc.Title.text;
                    gs.Repetitions.text = gc.Repetitions.text;
                }

                goalDict.Add(goal, temp);

                // The section container, the parent of goalsParent, is shown when the first row
                // appears and hidden in OnGoalDeleted when the last row goes.
                if (goalDict.Count == 1)
                    goalsParent.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                GoalSummaryController gs = goalDict[goal].GetComponent<GoalSummaryController>();
                gs.Title.text = gc.Title.text;
                gs.Repetitions.text = gc.Repetitions.text;
            }
        }

        private void OnGoalDeleted(GameObject goal)
        {
            // Deleting a goal that has no row does nothing.
            if (goalDict.ContainsKey(goal))
            {
                Destroy(goalDict[goal]);
                goalDict.Remove(goal);

                if (goalDict.Count == 0)
                    goalsParent.transform.parent.gameObject.SetActive(false);
            }
        }

        private void LoadGoals()
        {
            // Replays every existing goal through the edit handler, which creates rows for new
            // goals and refreshes those already shown.
            foreach (GameObject goal in goalsController.GoalList)
            {
                OnGoalEdited(goal);
            }
        }

        //Infractions
        private void OnInfractionDeleted(GameObject infraction)
        {
            // Unknown infractions are ignored. Otherwise the row is destroyed and dropped, and the
            // section is hidden once none remain.
            if (!infractionDict.ContainsKey(infraction))
                return;

            Destroy(infractionDict[infraction]);
            infractionDict.Remove(infraction);

            if (infractionDict.Count == 0)
                infractionsParent.transform.parent.gameObject.SetActive(false);
        }

        private void OnInfractionEdited(GameObject infraction)
        {
            InfractionConfController ic = infraction.GetComponent<InfractionConfController>();
            if (!infractionDict.ContainsKey(infraction))
            {
                GameObject temp = Instantiate(infractionSummaryPrefab, infractionsParent.transform);
                // Infraction rows reuse GoalSummaryController. The title is the dropdown's
                // selected option text, and the repetitions field holds the points.
                GoalSummaryController ig = temp.GetComponent<GoalSummaryController>();
                if (ObjectUtil.IsNotNull(ig) && ObjectUtil.IsNotNull(ic))
                {
                    TMP_Dropdown id = ic.InfractionDropdown;
                    // id.value is the selected index into options, so the row shows the chosen
                    // infraction's display text.
                    ig.Title.text = id.options[id.value].text;
                    ig.Repetitions.text = ic.Points.text;
                }

                infractionDict.Add(infraction, temp);

                if (infractionDict.Count == 1)
                    infractionsParent.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                GoalSummaryController ig = infractionDict[infraction].GetComponent<GoalSummaryController>();
                TMP_Dropdown id = ic.InfractionDropdown;
                ig.Title.text = id.options[id.value].text;
                ig.Repetitions.text = ic.Points.text;
            }
        }

        private void LoadInfractions()
        {
            // Works like LoadGoals: rows are created for new infractions and refreshed for
            // existing ones.
            foreach (GameObject infraction in infractionsController.InfractionList)
            {
                OnInfractionEdited(infraction);
            }
        }
    }
}
